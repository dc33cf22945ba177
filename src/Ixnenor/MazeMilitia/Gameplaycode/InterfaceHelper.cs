using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public static class InterfaceHelper
    {
        /// <summary>
        /// The components that implement T on the component's object, and on its children too
        /// (inactive ones included) unless searchChildren is false.
        /// </summary>
        public static List<T> GetInterfaceComponents<T>(Component component, bool searchChildren = true) where T : class
        {
            Component[] components = searchChildren ? component.GetComponentsInChildren<Component>(true) : component.GetComponents<Component>();
            List<T> found = new List<T>();
            for (int i = 0; i < components.Length; i++)
            {
                T item = components[i] as T;
                if (item != null)
                {
                    found.Add(item);
                }
            }
            return found;
        }
    }
}

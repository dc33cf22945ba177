// Stand-in for More Effective Coroutines (MEC, namespace MovementEffects): the cancel-with-object extension.
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public static class MECExtensionMethods
    {
        /// <summary>
        /// Wraps a coroutine so it ends once the object is destroyed. A deactivated object does not end it: it goes on
        /// while the object is inactive.
        /// </summary>
        public static IEnumerator<float> CancelWithDestroy(this IEnumerator<float> coroutine, GameObject gameObject)
        {
            while (gameObject != null && coroutine.MoveNext()) yield return coroutine.Current;
        }
    }
}

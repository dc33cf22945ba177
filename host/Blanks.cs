// Fields of engine types that a scene would fill and the builder does not get blank objects of their type; a field the
// engine does not serialize ([NonSerialized]) stays null, as in a scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class Blanks
    {
        static readonly Assembly Engine = typeof(GameObject).Assembly;

        /// <summary>Components whose empty fields the scene leaves empty on purpose (they find their objects themselves).</summary>
        public static readonly HashSet<MonoBehaviour> LeftEmpty = new HashSet<MonoBehaviour>();

        /// <summary>Fills every scene object's unset engine-type fields; objects are made under the component's object.</summary>
        public static void Fill()
        {
            foreach (GameObject root in UnityEngine.Engine.Roots())
                foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                    if (mb.GetType().Assembly != Engine && !LeftEmpty.Contains(mb)) Fill(mb);
        }

        public static void Fill(MonoBehaviour mb)
        {
            for (Type t = mb.GetType(); t != null && t.Assembly != Engine; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (f.FieldType.Assembly != Engine || !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) continue;
                    if (f.GetValue(mb) as UnityEngine.Object != null) continue;
                    f.SetValue(mb, Blank(f.FieldType, f.Name, mb.transform));
                }
            }
        }

        static UnityEngine.Object Blank(Type type, string name, Transform parent)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name);
                go.transform.SetParent(parent, false);
                if (type == typeof(GameObject)) { go.SetActive(false); return go; }
                if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
                return go.AddComponent(type);
            }
            if (type.IsAbstract) return null;
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}

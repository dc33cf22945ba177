// Engine stand-in for UnityEngine.Resources: data from src/Resources (copied beside the build) as JSON of an asset's
// serialized fields, its class named by "m_Script"; prefabs from builders the host registers; any other path gives a blank asset named after it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction { }

    public static class Resources
    {
        /// <summary>Builders of prefabs by path, registered by the host.</summary>
        public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();

        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            if (_loaded.TryGetValue(type.Name + ":" + path, out Object cached) && cached != null) return cached;
            Object asset = Create(path, type);
            if (asset != null) _loaded[type.Name + ":" + path] = asset;
            return asset;
        }

        static Object Create(string path, Type type)
        {
            if (Prefabs.TryGetValue(path, out Func<GameObject> build))
            {
                GameObject prefab = null;
                Engine.Build(() => prefab = Engine.MakeAsset(build()));
                return type.IsAssignableFrom(typeof(GameObject)) ? (Object)prefab : prefab.GetComponent(type);
            }
            string file = Path.Combine(Folder, path + ".json");
            if (File.Exists(file))
            {
                JsonElement json = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
                Type assetType = json.TryGetProperty("m_Script", out JsonElement script) ? FindType(script.GetString()) : type == typeof(Object) ? typeof(TextAsset) : type;
                if (assetType == null || !type.IsAssignableFrom(assetType)) assetType = typeof(TextAsset);
                Object asset = (Object)Activator.CreateInstance(assetType, true);
                if (asset is TextAsset text) text.text = File.ReadAllText(file);
                else Populate(asset, json);
                asset.name = Path.GetFileName(path);
                return asset;
            }
            if (type == typeof(GameObject) || type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
            // A path with no prefab builder and no JSON file gives a new blank asset named after
            // the path in this stub, unlike Unity, whose Resources.Load gives null when nothing is
            // found there.
            Object blank = (Object)Activator.CreateInstance(type == typeof(Object) ? typeof(Texture2D) : type, true);
            blank.name = path;
            return blank;
        }

        static Type FindType(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in a.GetTypes())
                    if (t.Name == name && typeof(ScriptableObject).IsAssignableFrom(t)) return t;
            return null;
        }

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>Fills an asset's serialized fields from a JSON object; names not in the object keep their values.</summary>
        static void Populate(object target, JsonElement json)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (json.TryGetProperty(f.Name, out JsonElement value))
                        f.SetValue(target, value.Deserialize(f.FieldType, Options));
        }

        /// <summary>
        /// This stub unloads nothing and only returns a new operation, unlike Unity, which unloads
        /// assets that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        /// <summary>Forgets a loaded asset, so the next Load of its path reads it again.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string key in new List<string>(_loaded.Keys))
                if (ReferenceEquals(_loaded[key], assetToUnload)) _loaded.Remove(key);
        }
    }
}

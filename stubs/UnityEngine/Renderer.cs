// Engine stand-in for UnityEngine.Renderer: nothing is drawn; it holds its materials and enabled flag, and tells its
// object OnBecameVisible / OnBecameInvisible (checked after LateUpdate).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// `material` gives this renderer its own copy of its shared material, named "name (Instance)" as in Unity. No camera
    /// culls here, so a renderer is visible while it is enabled on an active object.
    /// </summary>
    public class Renderer : Component
    {
        static HashSet<Renderer> _visible = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);

        Material[] _sharedMaterials = new Material[0];
        [NonSerialized] Material _instance;
        [NonSerialized] Material[] _instances;

        static Renderer()
        {
            Engine.AfterLateUpdate += CheckVisibility;
            Engine.Resetting += () => _visible = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);
        }

        public bool enabled { get; set; } = true;

        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set
            {
                if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1];
                _sharedMaterials[0] = value;
            }
        }

        /// <summary>A copy of the list; set it to give the renderer its materials.</summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])_sharedMaterials.Clone(); }
            set { _sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>This renderer's own copy of its first material, made on first use and then kept as its shared one.</summary>
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared == null) return null;
                if (ReferenceEquals(shared, _instance)) return _instance;
                _instance = Instantiate(shared);
                _instance.name = shared.name + " (Instance)";
                sharedMaterial = _instance;
                return _instance;
            }
        }

        /// <summary>This renderer's own copies of all its materials, made on first use and then kept as its shared ones.</summary>
        public Material[] materials
        {
            get
            {
                if (_instances == null)
                {
                    _instances = sharedMaterials;
                    for (int i = 0; i < _instances.Length; i++)
                    {
                        if (_instances[i] == null || ReferenceEquals(_instances[i], _instance)) continue;
                        string name = _instances[i].name;
                        _instances[i] = Instantiate(_instances[i]);
                        _instances[i].name = name + " (Instance)";
                    }
                    sharedMaterials = _instances;
                }
                return (Material[])_instances.Clone();
            }
        }

        static void CheckVisibility()
        {
            HashSet<Renderer> now = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);
            foreach (Object o in Engine.AllLiveObjects(typeof(Renderer))) if (((Renderer)o).enabled) now.Add((Renderer)o);
            HashSet<Renderer> before = _visible;
            _visible = now;
            foreach (Renderer r in now) if (!before.Contains(r)) Tell(r, "OnBecameVisible");
            foreach (Renderer r in before) if (!now.Contains(r) && r != null && r.gameObject.activeInHierarchy) Tell(r, "OnBecameInvisible");
        }

        static void Tell(Renderer r, string message)
        {
            try { r.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver); }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }
}

// Engine stand-in: the frame loop Unity runs (life cycle by reflection, coroutines, Invoke, Destroy at the end of the
// frame, Instantiate, scene loads). The host program and the tests step it; nothing waits for real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static List<GameObject> _objects = new List<GameObject>();
        static List<Behaviour> _behaviours = new List<Behaviour>();
        static List<Coroutine> _coroutines = new List<Coroutine>();
        static List<Invocation> _invokes = new List<Invocation>();
        static List<KeyValuePair<float, Object>> _timedDestroys = new List<KeyValuePair<float, Object>>();
        static List<Object> _destroyQueue = new List<Object>();
        static List<Behaviour> _deferred;
        static string _pendingScene;
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        /// <summary>Scene builders by scene name; the host registers one per scene.</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        /// <summary>Runs once a fixed step, after FixedUpdate (physics).</summary>
        public static event Action FixedStep;

        /// <summary>Plug-ins' own frame work: after every Update, after every LateUpdate, and on Reset.</summary>
        public static event Action AfterUpdate, AfterLateUpdate, Resetting;

        class Invocation { public MonoBehaviour owner; public string method; public float due; public float repeat; }

        static readonly object _laterLock = new object();
        static List<KeyValuePair<int, Action>> _later = new List<KeyValuePair<int, Action>>();

        /// <summary>Ends the running game as a quit does (every object is gone), clears the clock and sets the data folder.</summary>
        public static void Reset(string dataPath)
        {
            // Objects are only flagged as destroyed here, so no OnDisable or OnDestroy runs,
            // whereas Unity calls both on the objects still alive when the game quits.
            foreach (GameObject go in _objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            _objects = new List<GameObject>(); _behaviours = new List<Behaviour>(); _coroutines = new List<Coroutine>();
            _invokes = new List<Invocation>(); _timedDestroys = new List<KeyValuePair<float, Object>>();
            _destroyQueue = new List<Object>(); _deferred = null; _pendingScene = null;
            lock (_laterLock) _later = new List<KeyValuePair<int, Action>>();
            Time.Reset();
            // Every reset starts the random state from the same fixed seed, whereas Unity seeds it
            // differently on each run, so runs here repeat exactly.
            Random.InitState(12345);
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
            SceneManager.Reset();
            Resetting?.Invoke();
        }

        // ---------- objects and life cycle ----------

        internal static void Register(GameObject go) { _objects.Add(go); }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject go in _objects.ToArray()) if (!go.destroyed) yield return go;
        }

        /// <summary>The objects at the top of the hierarchy, inactive ones included, in the order they were made.</summary>
        public static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in AllGameObjects()) if (go.transform.parent == null) yield return go;
        }

        internal static IEnumerable<Object> AllLiveObjects(Type type)
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        /// <summary>Runs a builder with the life cycle held back, as a scene load does, then wakes what it made.</summary>
        public static void Build(Action build)
        {
            bool outer = _deferred == null;
            if (outer) _deferred = new List<Behaviour>();
            try { build(); }
            finally
            {
                if (outer)
                {
                    List<Behaviour> list = _deferred;
                    _deferred = null;
                    foreach (Behaviour b in list) if (!b.destroyed && b.gameObject.activeInHierarchy) Wake(b);
                }
            }
        }

        /// <summary>Takes a hierarchy out of the scene: a prefab asset that is only ever cloned.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true))
            {
                _behaviours.Remove(b);
                _deferred?.Remove(b);
            }
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) _objects.Remove(t.gameObject);
            return go;
        }

        internal static void ComponentAdded(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null) return;
            _behaviours.Add(b);
            if (_deferred != null) { _deferred.Add(b); return; }
            if (c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void Sleep(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Call(b, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (_deferred != null || !_objects.Contains(go.transform.root.gameObject)) return;
            if (!nowActive) Physics.Deactivated(go);
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true))
            {
                if (nowActive && b.gameObject.activeInHierarchy) Wake(b);
                else if (!nowActive)
                {
                    Sleep(b);
                    if (b is MonoBehaviour mb) StopCoroutines(mb);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool nowEnabled)
        {
            if (_deferred != null || !b.awoken) return;
            if (nowEnabled) Wake(b); else Sleep(b);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly))
                    if (m.Name == name && (found == null || m.GetParameters().Length < found.GetParameters().Length)) found = m;
            }
            _methods[key] = found;
            return found;
        }

        static void Call(Behaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message);
            if (m == null || m.GetParameters().Length != 0) return;
            object result = Run(() => m.Invoke(b, null));
            // Any message method that returns an enumerator becomes a coroutine here, whereas
            // Unity accepts that for Start but reports an error for Awake, Update or LateUpdate
            // written as coroutines.
            if (result is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine);
        }

        /// <summary>Runs game code as Unity does: an exception is logged and the frame goes on.</summary>
        static object Run(Func<object> call)
        {
            try { return call(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // ---------- destroy ----------

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            if (delay > 0f) _timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
            else if (!_destroyQueue.Contains(obj)) _destroyQueue.Add(obj);
        }

        /// <summary>
        /// A Transform handed in takes its whole GameObject with it, whereas Unity refuses to
        /// destroy a Transform component and logs an error instead.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) if (c is Behaviour b) Sleep(b);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.transform.SetParent(null, false);
                go.destroyed = true;
                _objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is Behaviour b) Sleep(b);
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.awoken) Call(b, "OnDestroy");
                _behaviours.Remove(b);
                if (b is MonoBehaviour mb) { StopCoroutines(mb); CancelInvoke(mb, null); }
            }
            c.destroyed = true;
        }

        // ---------- Instantiate ----------

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = null;
            Build(() =>
            {
                copy = CopyHierarchy(source, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                copy.name = source.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            });
            return original is GameObject ? copy : (Object)map[original];
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            RectTransform from = (RectTransform)source.transform, to = (RectTransform)copy.transform;
            to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta; to.anchorMin = from.anchorMin; to.anchorMax = from.anchorMax; to.pivot = from.pivot;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(copy);
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Component cc in copy.components) ComponentAdded(cc);
            foreach (Transform child in source.transform)
                CopyHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static readonly Assembly StubAssembly = typeof(Engine).Assembly;

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && t.Assembly != StubAssembly) continue;
                    if (t.Assembly != StubAssembly && (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || !Serialised(f.GetValue(from)))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        /// <summary>
        /// Whether Unity would serialise a script's field holding this value: not a dictionary, nor an instance of a
        /// class without [Serializable] (the copy keeps its own initial value of such a field, as a Unity clone does).
        /// </summary>
        static bool Serialised(object value)
        {
            if (value == null) return true;
            if (value is IDictionary) return false;
            Type type = value.GetType();
            // Any struct and any delegate count as serialised here, whereas Unity serialises only
            // structs marked [Serializable] (and its own built-in ones) and never a delegate, so
            // in Unity such a field in a clone keeps the copy's own initial value.
            return type.IsValueType || value is string || value is Object || value is Delegate || value is IList || type.IsSerializable || value is Events.UnityEvent;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A listener on a method of an object inside the clone calls that object's copy, as a scene's listeners do.
            if (value is Delegate d && d.Target != null && map.TryGetValue(d.Target, out object target)) return Delegate.CreateDelegate(d.GetType(), target, d.Method);
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is Delegate) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object) return value;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsValueType || type.IsSerializable || type.GetCustomAttribute<SerializableAttribute>() != null || value is Events.UnityEvent)
            {
                if (type.Namespace != null && type.Namespace.StartsWith("System")) return value;
                object copy = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // The coroutine starts even when the owner's GameObject is inactive, whereas Unity
            // refuses to start it and logs an error.
            Coroutine c = new Coroutine(owner, routine);
            if (routine == null) { c.done = true; return c; }
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.wait = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; break; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.wait = current;
                c.resumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
                return;
            }
            _coroutines.Remove(c);
        }

        static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (!c.done && _coroutines.Contains(c) && ready(c)) Advance(c);
        }

        static bool ReadyAfterUpdate(Coroutine c)
        {
            object w = c.wait;
            if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return false;
            if (w is WaitForSeconds) return Time.time >= c.resumeTime;
            if (w is Coroutine other) return other.done;
            if (w is CustomYieldInstruction custom) return !custom.keepWaiting;
            return Time.frameCount >= c.resumeFrame;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (c.owner == (object)owner && c.root == routine) Stop(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in _coroutines.ToArray()) if (ReferenceEquals(c.owner, owner)) Stop(c);
        }

        static void Stop(Coroutine c) { c.done = true; _coroutines.Remove(c); }

        // ---------- Invoke ----------

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            _invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in _invokes.ToArray())
            {
                if (!_invokes.Contains(inv) || inv.due > Time.time) continue;
                if (inv.repeat > 0f) inv.due += inv.repeat; else _invokes.Remove(inv);
                if (inv.owner == null) { _invokes.Remove(inv); continue; }
                if (inv.repeat > 0f && !inv.owner.isActiveAndEnabled) continue;
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.method);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + inv.method + " couldn't be called."); continue; }
                Run(() => m.Invoke(inv.owner, null));
            }
        }

        // ---------- the frame ----------

        /// <summary>
        /// What a service answers: the action (handed over from any thread) runs on the main thread after Update in a
        /// frame later than the one it was handed over in.
        /// </summary>
        public static void Later(Action action)
        {
            lock (_laterLock) _later.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        static void RunLater()
        {
            List<KeyValuePair<int, Action>> due;
            lock (_laterLock)
            {
                due = _later.FindAll(e => e.Key < Time.frameCount);
                _later.RemoveAll(e => e.Key < Time.frameCount);
            }
            foreach (KeyValuePair<int, Action> e in due)
            {
                try { e.Value(); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame, destroys, scene load.</summary>
        public static void Step()
        {
            Time.Advance();
            foreach (Behaviour b in Live())
            {
                if (b.started || !b.enabledCalled) continue;
                b.started = true;
                Call(b, "Start");
            }
            // FixedUpdate runs exactly once a frame here and not at all while the time scale is
            // zero, whereas Unity runs it once for each whole fixed time step that has passed,
            // which can be zero or several times in a frame.
            if (Time.timeScale > 0f)
            {
                Broadcast("FixedUpdate");
                FixedStep?.Invoke();
                ResumeCoroutines(c => c.wait is WaitForFixedUpdate);
            }
            Broadcast("Update");
            AfterUpdate?.Invoke();
            RunLater();
            RunInvokes();
            ResumeCoroutines(ReadyAfterUpdate);
            Broadcast("LateUpdate");
            AfterLateUpdate?.Invoke();
            ResumeCoroutines(c => c.wait is WaitForEndOfFrame);
            EndOfFrame();
        }

        /// <summary>Runs frames until that much game time (unscaled) has passed.</summary>
        public static void RunFor(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        static IEnumerable<Behaviour> Live()
        {
            foreach (Behaviour b in _behaviours.ToArray())
                if (!b.destroyed && b.enabledCalled && b.isActiveAndEnabled) yield return b;
        }

        static void Broadcast(string message)
        {
            foreach (Behaviour b in Live()) if (b.started) Call(b, message);
        }

        static void EndOfFrame()
        {
            foreach (KeyValuePair<float, Object> pair in _timedDestroys.ToArray())
            {
                if (pair.Key > Time.time) continue;
                _timedDestroys.Remove(pair);
                Destroy(pair.Value, 0f);
            }
            while (_destroyQueue.Count > 0)
            {
                Object obj = _destroyQueue[0];
                _destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            if (_pendingScene != null)
            {
                string scene = _pendingScene;
                _pendingScene = null;
                LoadSceneNow(scene);
            }
        }

        internal static void RequestScene(string name) { _pendingScene = name; }

        /// <summary>Loads a scene at once: what is not kept across loads goes, then the scene's builder runs.</summary>
        public static void LoadSceneNow(string name)
        {
            if (!SceneBuilders.TryGetValue(name, out Action builder))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            foreach (GameObject root in new List<GameObject>(Roots()))
                if (!root.keptAcrossLoads) DestroyNow(root);
            Time.LevelLoaded();
            SceneManager.SetActive(name);
            Build(builder);
            SceneManager.RaiseLoaded(name);
        }
    }
}

// Engine stand-in for UnityEngine.Animator: parameters, layer weights and speed, and its controller's state machine
// run once a frame after Update in game time (see RuntimeAnimatorController); nothing is posed.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms }

    /// <summary>
    /// States advance by their clip length and speed, their clips' events sent to this object as they pass; transitions
    /// fire on their conditions and exit times and blend for their duration; triggers are used up by the transition that
    /// takes them. Deactivating its object, Rebind or a new controller put it back to the controller's default states and
    /// parameter values, as in Unity.
    /// </summary>
    public class Animator : Behaviour
    {
        sealed class Parameter
        {
            public bool trigger;
            public float value;
        }

        sealed class Layer
        {
            public AnimatorLayerData data;
            public int state = -1, next = -1;
            public float time, nextTime, elapsed, duration, weight;
        }

        static readonly Dictionary<string, Type> _behaviourTypes = new Dictionary<string, Type>();

        RuntimeAnimatorController _controller;
        [NonSerialized] bool _built;
        [NonSerialized] Layer[] _layers = new Layer[0];
        [NonSerialized] Dictionary<int, Parameter> _parameters = new Dictionary<int, Parameter>();
        [NonSerialized] Dictionary<AnimatorStateData, StateMachineBehaviour[]> _behaviours = new Dictionary<AnimatorStateData, StateMachineBehaviour[]>();

        static Animator() { Engine.AfterUpdate += StepAll; }

        /// <summary>A stable hash of a parameter or state name (FNV-1a).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return (int)hash;
            }
        }

        public float speed { get; set; } = 1f;

        /// <summary>
        /// This is only stored, and Step runs every enabled animator alike. Unity stops updating
        /// the transforms of an unseen animator whose mode is CullUpdateTransforms.
        /// </summary>
        public AnimatorCullingMode cullingMode { get; set; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return _controller; }
            set
            {
                if (ReferenceEquals(value, _controller)) return;
                _controller = value;
                _built = false;
            }
        }

        public void SetTrigger(string name) { Set(StringToHash(name), 1f, true); }

        public void SetFloat(string name, float value) { Set(StringToHash(name), value, false); }

        public void SetFloat(int id, float value) { Set(id, value, false); }

        /// <summary>
        /// An unknown id reads 0 here with no message, while Unity also logs that the parameter
        /// does not exist.
        /// </summary>
        public float GetFloat(int id) { Build(); return _parameters.TryGetValue(id, out Parameter p) ? p.value : 0f; }

        public void SetBool(string name, bool value) { Set(StringToHash(name), value ? 1f : 0f, false); }

        public void SetBool(int id, bool value) { Set(id, value ? 1f : 0f, false); }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            Build();
            if (layerIndex < 0 || layerIndex >= _layers.Length) Debug.LogWarning("Invalid Layer Index '" + layerIndex + "'");
            else _layers[layerIndex].weight = weight;
        }

        public bool IsInTransition(int layerIndex)
        {
            Layer layer = LayerAt(layerIndex);
            return layer != null && layer.next >= 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Layer layer = LayerAt(layerIndex);
            return layer == null || layer.state < 0 ? new AnimatorStateInfo() : Info(layer, layer.state);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            Layer layer = LayerAt(layerIndex);
            return layer == null || layer.next < 0 ? new AnimatorStateInfo() : Info(layer, layer.next);
        }

        /// <summary>Back to the controller's default states and parameter values.</summary>
        public void Rebind()
        {
            _built = false;
            Build();
        }

        // ---------- the state machine ----------

        void Set(int id, float value, bool trigger)
        {
            Build();
            // An unknown name becomes a new parameter here, which later reads and conditions then
            // see. Unity instead logs that the parameter does not exist and changes nothing.
            if (!_parameters.TryGetValue(id, out Parameter p)) _parameters[id] = p = new Parameter();
            p.value = value;
            p.trigger = p.trigger || trigger;
        }

        Layer LayerAt(int index)
        {
            Build();
            return index >= 0 && index < _layers.Length ? _layers[index] : null;
        }

        void Build()
        {
            if (_built) return;
            _built = true;
            _parameters.Clear();
            _behaviours.Clear();
            if (ReferenceEquals(_controller, null)) { _layers = new Layer[0]; return; }
            foreach (AnimatorParameterData p in _controller.parameters)
                _parameters[StringToHash(p.name)] = new Parameter { trigger = p.type == "Trigger", value = p.value };
            _layers = new Layer[_controller.layers.Count];
            for (int i = 0; i < _layers.Length; i++)
            {
                AnimatorLayerData data = _controller.layers[i];
                int start = data.states.Count > 0 ? Mathf.Max(0, IndexOf(data, data.defaultState)) : -1;
                _layers[i] = new Layer { data = data, state = start, weight = i == 0 ? 1f : data.weight };
            }
        }

        static int IndexOf(AnimatorLayerData data, string state)
        {
            for (int i = 0; i < data.states.Count; i++) if (data.states[i].name == state) return i;
            return -1;
        }

        static AnimatorStateInfo Info(Layer layer, int state)
        {
            return new AnimatorStateInfo(StringToHash(layer.data.name + "." + layer.data.states[state].name));
        }

        static void StepAll()
        {
            foreach (Object o in Engine.AllLiveObjects(typeof(Animator)))
            {
                Animator a = (Animator)o;
                if (a.enabled) a.Step(Time.deltaTime * a.speed);
            }
        }

        void Step(float dt)
        {
            Build();
            for (int i = 0; i < _layers.Length; i++)
            {
                Layer layer = _layers[i];
                if (layer.state < 0) continue;
                // What the scripts set before this update starts its transition now, and the new state plays this frame.
                if (layer.next < 0) Transit(i, layer);
                float before = layer.time;
                layer.time += dt * StateSpeed(layer.data.states[layer.state]);
                SendEvents(layer.data.states[layer.state], before, layer.time);
                if (layer.next >= 0)
                {
                    layer.nextTime += dt * StateSpeed(layer.data.states[layer.next]);
                    layer.elapsed += dt;
                    if (layer.elapsed >= layer.duration) Finish(i, layer);
                }
                else Transit(i, layer);
            }
        }

        /// <summary>The events of the state's clip that its normalized time passed from before to now, on each loop when it loops.</summary>
        void SendEvents(AnimatorStateData state, float before, float now)
        {
            foreach (AnimationEventData e in state.events)
            {
                float at = e.time / (state.length > 0f ? state.length : 1f);
                if (state.loop ? MathF.Floor(before - at) < MathF.Floor(now - at) : before < at && at <= now)
                    gameObject.SendMessage(e.functionName);
            }
        }

        /// <summary>Normalized time gained per second: the state's speed (times its speed parameter) over its length.</summary>
        float StateSpeed(AnimatorStateData state)
        {
            float multiplier = 1f;
            if (!string.IsNullOrEmpty(state.speedParameter) && _parameters.TryGetValue(StringToHash(state.speedParameter), out Parameter p))
                multiplier = p.value;
            return state.speed * multiplier / (state.length > 0f ? state.length : 1f);
        }

        /// <summary>Takes the first transition whose conditions hold: those from any state first, then the current state's.</summary>
        void Transit(int index, Layer layer)
        {
            string current = layer.data.states[layer.state].name;
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (AnimatorTransitionData t in layer.data.transitions)
                {
                    bool fromAny = string.IsNullOrEmpty(t.from);
                    // An Any State transition to the current state is always skipped here. Unity
                    // takes it unless the transition's Can Transition To Self option is off.
                    if (pass == 0 ? !fromAny || t.to == current : t.from != current) continue;
                    if (t.hasExitTime && layer.time < t.exitTime) continue;
                    if (!t.conditions.TrueForAll(Holds)) continue;
                    int target = IndexOf(layer.data, t.to);
                    if (target < 0) continue;
                    foreach (AnimatorConditionData c in t.conditions)
                        if (_parameters.TryGetValue(StringToHash(c.parameter), out Parameter p) && p.trigger) p.value = 0f;
                    layer.next = target;
                    layer.nextTime = 0f;
                    layer.elapsed = 0f;
                    layer.duration = t.duration;
                    if (t.duration <= 0f) Finish(index, layer);
                    return;
                }
            }
        }

        bool Holds(AnimatorConditionData c)
        {
            float value = _parameters.TryGetValue(StringToHash(c.parameter), out Parameter p) ? p.value : 0f;
            switch (c.mode)
            {
                case "If": return value != 0f;
                case "IfNot": return value == 0f;
                case "Greater": return value > c.threshold;
                case "Less": return value < c.threshold;
                case "Equals": return value == c.threshold;
                case "NotEqual": return value != c.threshold;
                default: return false;
            }
        }

        void Finish(int index, Layer layer)
        {
            AnimatorStateData left = layer.data.states[layer.state];
            AnimatorStateInfo info = Info(layer, layer.state);
            layer.state = layer.next;
            layer.time = layer.nextTime;
            layer.next = -1;
            // Only OnStateExit is ever called, at the end of the blend. Unity also calls
            // OnStateEnter and OnStateUpdate on these behaviours, which never run here.
            foreach (StateMachineBehaviour b in BehavioursOf(left))
            {
                try { b.OnStateExit(this, info, index); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        StateMachineBehaviour[] BehavioursOf(AnimatorStateData state)
        {
            if (_behaviours.TryGetValue(state, out StateMachineBehaviour[] made)) return made;
            List<StateMachineBehaviour> list = new List<StateMachineBehaviour>();
            foreach (string name in state.behaviours)
            {
                Type type = BehaviourType(name);
                if (type == null) Debug.LogError("The state machine behaviour '" + name + "' could not be found");
                else list.Add((StateMachineBehaviour)Activator.CreateInstance(type, true));
            }
            return _behaviours[state] = list.ToArray();
        }

        static Type BehaviourType(string name)
        {
            if (_behaviourTypes.TryGetValue(name, out Type found)) return found;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(StateMachineBehaviour).IsAssignableFrom(t) && !t.IsAbstract) found = t;
            }
            return _behaviourTypes[name] = found;
        }

        /// <summary>Engine message: an animator whose object goes inactive loses its states and values, as in Unity.</summary>
        void OnDisable()
        {
            if (!gameObject.activeInHierarchy) _built = false;
        }
    }
}

// Engine stand-in for UnityEngine.Events: actions and events with listeners, as a scene's button wiring uses them.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in _listeners.ToArray()) call(); }
    }

    /// <summary>An event with a value (a toggle's isOn); a scene may also wire a method that takes none, as the editor allows.</summary>
    [System.Serializable]
    public class UnityEvent<T0>
    {
        readonly List<System.Delegate> _listeners = new List<System.Delegate>();

        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void AddListener(UnityAction call) { _listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (System.Delegate call in _listeners.ToArray())
            {
                if (call is UnityAction<T0> withValue) withValue(arg0);
                else ((UnityAction)call)();
            }
        }
    }
}

// Stand-in for the UnityToolbag plug-in's Dispatcher: an action handed over from any thread runs on the main thread
// in the next frame, after Update (Engine.AfterUpdate), in the order given.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityToolbag
{
    public static class Dispatcher
    {
        static readonly object _lock = new object();
        static List<Action> _queue = new List<Action>();

        static Dispatcher()
        {
            Engine.AfterUpdate += RunQueued;
            Engine.Resetting += () => { lock (_lock) _queue = new List<Action>(); };
        }

        public static void Invoke(Action action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            lock (_lock) _queue.Add(action);
        }

        static void RunQueued()
        {
            List<Action> due;
            lock (_lock)
            {
                if (_queue.Count == 0) return;
                due = _queue;
                _queue = new List<Action>();
            }
            foreach (Action action in due)
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

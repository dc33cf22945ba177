using System;
using System.Collections;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Runs an action after a delay of game time on a behaviour's coroutine.
    /// </summary>
    public static class MonoBehaviourExtension
    {
        /// <summary>Runs the action after the delay; it still runs if the behaviour is disabled or destroyed meanwhile.</summary>
        public static void InvokeAction(this MonoBehaviour mb, Action action, float delay)
        {
            DelayedActions.Instance.StartCoroutine(RunAfter(null, action, delay, false));
        }

        /// <summary>Runs the action after the delay unless the behaviour's object has been disabled.</summary>
        public static void InvokeActionCancelOnDisable(this MonoBehaviour mb, Action action, float delay)
        {
            mb.StartCoroutine(RunAfter(mb, action, delay, false));
        }

        /// <summary>Runs the action after the delay unless the behaviour has been destroyed.</summary>
        public static void InvokeActionCancelOnDestroy(this MonoBehaviour mb, Action action, float delay)
        {
            DelayedActions.Instance.StartCoroutine(RunAfter(mb, action, delay, true));
        }

        private static IEnumerator RunAfter(MonoBehaviour owner, Action action, float delay, bool checkDestroyed)
        {
            yield return new WaitForSeconds(delay);
            if (!checkDestroyed || owner != null)
            {
                action();
            }
        }

        /// <summary>Runs the delayed actions that must outlive their caller's object.</summary>
        private class DelayedActions : MonoBehaviour
        {
            private static DelayedActions _instance;

            public static DelayedActions Instance
            {
                get
                {
                    if (_instance == null)
                    {
                        GameObject runner = new GameObject("DelayedActions");
                        DontDestroyOnLoad(runner);
                        _instance = runner.AddComponent<DelayedActions>();
                    }
                    return _instance;
                }
            }
        }
    }
}

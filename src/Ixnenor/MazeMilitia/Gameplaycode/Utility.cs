/*
 * Small static helpers: scene loading, layer-mask bits set by layer name, an m:ss countdown text,
 * copying an array into a list, singleton setup, and CanvasGroup fades through LeanTween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Helpers shared by the game's scripts.
    /// </summary>
    public static class Utility
    {
        public static void LoadScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }

        public static int AddLayerToMask(int mask, string layerName)
        {
            // Layer 8 gives 1 << 8 = 256, so a mask of 1 becomes 257. An unknown name gives -1,
            // and 1 << -1 sets bit 31.
            return mask | (1 << LayerMask.NameToLayer(layerName));
        }

        public static int RemoveLayerFromMask(int mask, string layerName)
        {
            // Clears the same bit, so mask 257 without layer 8 gives 1.
            return mask & ~(1 << LayerMask.NameToLayer(layerName));
        }

        /// <summary>Writes a number of seconds as m:ss.</summary>
        public static void SetTimeInText(float seconds, Text text)
        {
            // Rounds up, so 125.2 shows as 2:06 and 0.1 as 0:01; negative values show 0:00.
            int total = Mathf.Max(0, Mathf.CeilToInt(seconds));
            text.text = (total / 60) + ":" + (total % 60).ToString("00");
        }

        public static List<T> GetListOfArray<T>(T[] array)
        {
            return new List<T>(array);
        }

        /// <summary>
        /// Makes obj the singleton when there is none yet (kept across scene loads if asked);
        /// a second one destroys its own object.
        /// </summary>
        public static void InitializeSingleton<T>(ref T instance, T obj, bool dontDestroyOnLoad) where T : MonoBehaviour
        {
            // With T held to MonoBehaviour, this uses Unity's null check, so an instance that was
            // destroyed counts as null and obj replaces it. Passing the current instance again
            // does nothing.
            if (instance == null)
            {
                instance = obj;
                if (dontDestroyOnLoad)
                {
                    UnityEngine.Object.DontDestroyOnLoad(obj.gameObject);
                }
            }
            else if (instance != obj)
            {
                UnityEngine.Object.Destroy(obj.gameObject);
            }
        }

        public static void FadeInUiGroup(CanvasGroup group, float duration, Action onStart = null, Action onComplete = null)
        {
            FadeUiGroup(group, 1f, duration, onStart, onComplete);
        }

        public static void FadeOutUiGroup(CanvasGroup group, float duration, Action onStart = null, Action onComplete = null)
        {
            FadeUiGroup(group, 0f, duration, onStart, onComplete);
        }

        private static void FadeUiGroup(CanvasGroup group, float to, float duration, Action onStart, Action onComplete)
        {
            // onStart runs at once, before the tween starts; onComplete is left for LeanTween to
            // call when the alpha reaches its target.
            if (onStart != null)
            {
                onStart();
            }
            LTDescr tween = LeanTween.alphaCanvas(group, to, duration);
            if (onComplete != null)
            {
                tween.setOnComplete(onComplete);
            }
        }
    }
}

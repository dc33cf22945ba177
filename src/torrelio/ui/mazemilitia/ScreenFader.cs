using System;
using System.Collections;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// Full-screen fade kept across scene loads. StartFadeInOut covers the screen over fadeIn
	/// seconds of game time, runs onCovered while it is covered, then uncovers it over fadeOut.
	/// </summary>
	public class ScreenFader : MonoBehaviour
	{
		public static ScreenFader Instance;
		public CanvasGroup fadeGroup;

		private void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
			fadeGroup.alpha = 0f;
			fadeGroup.blocksRaycasts = false;
		}

		public void StartFadeInOut(float fadeIn, float fadeOut, Action onStart = null, Action onCovered = null, Action onDone = null)
		{
			StartCoroutine(FadeInOut(fadeIn, fadeOut, onStart, onCovered, onDone));
		}

		/// <summary>Covers the screen over time seconds and runs onCovered; it stays covered until Fadeout.</summary>
		public void FadeIn(float time, Action onStart = null, Action onCovered = null)
		{
			StartCoroutine(Cover(time, onStart, onCovered));
		}

		/// <summary>Uncovers the screen over time seconds.</summary>
		public void Fadeout(float time = 0.5f)
		{
			StartCoroutine(Uncover(time));
		}

		private IEnumerator FadeInOut(float fadeIn, float fadeOut, Action onStart, Action onCovered, Action onDone)
		{
			fadeGroup.blocksRaycasts = true;
			if (onStart != null)
				onStart();
			yield return StartCoroutine(Fade(0f, 1f, fadeIn));
			if (onCovered != null)
				onCovered();
			yield return StartCoroutine(Fade(1f, 0f, fadeOut));
			fadeGroup.blocksRaycasts = false;
			if (onDone != null)
				onDone();
		}

		private IEnumerator Cover(float time, Action onStart, Action onCovered)
		{
			fadeGroup.blocksRaycasts = true;
			if (onStart != null)
				onStart();
			yield return StartCoroutine(Fade(fadeGroup.alpha, 1f, time));
			if (onCovered != null)
				onCovered();
		}

		private IEnumerator Uncover(float time)
		{
			yield return StartCoroutine(Fade(fadeGroup.alpha, 0f, time));
			fadeGroup.blocksRaycasts = false;
		}

		private IEnumerator Fade(float from, float to, float duration)
		{
			for (float t = 0f; t < duration; t += Time.deltaTime)
			{
				fadeGroup.alpha = Mathf.Lerp(from, to, t / duration);
				yield return null;
			}
			fadeGroup.alpha = to;
		}
	}
}

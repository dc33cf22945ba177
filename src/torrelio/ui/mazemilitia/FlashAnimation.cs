using System;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// Pops the object in from nothing to its full size, then runs afterAnimation.
	/// </summary>
	public class FlashAnimation : MonoBehaviour
	{
		public float duration = 0.4f;
		public Action afterAnimation;

		public void StartAnimation()
		{
			transform.localScale = Vector3.zero;
			LeanTween.scale(gameObject, Vector3.one, duration).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
			{
				if (afterAnimation != null)
					afterAnimation();
			});
		}
	}
}

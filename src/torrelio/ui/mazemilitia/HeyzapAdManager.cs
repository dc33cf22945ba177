using System;
using Heyzap;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// Shows the rewarded videos through Heyzap and runs the reward once a video is watched to
	/// the end. Kept across scene loads.
	/// </summary>
	public class HeyzapAdManager : MonoBehaviour
	{
		public static HeyzapAdManager Instance;

		private Action _onRewarded;

		void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
			HZIncentivizedAd.SetDisplayListener(OnIncentivizedAdStateChanged);
		}

		/// <summary>Shows a rewarded video for the placement; runs onNotAvailable instead when there is none.</summary>
		public void ViewRewardBasedVideo(Action onRewarded, Action onNotAvailable = null, bool isRewardForStore = true, string placement = "default")
		{
			if (!HZIncentivizedAd.IsAvailable(placement))
			{
				if (onNotAvailable != null)
					onNotAvailable();
				return;
			}
			_onRewarded = onRewarded;
			HZIncentivizedAd.Show(placement);
		}

		private void OnIncentivizedAdStateChanged(string state, string tag)
		{
			if (state == "incentivized_result_complete" && _onRewarded != null)
			{
				Action reward = _onRewarded;
				_onRewarded = null;
				reward();
			}
			else if (state == "incentivized_result_incomplete" || state == "failed")
			{
				_onRewarded = null;
			}
		}
	}
}

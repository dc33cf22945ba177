using System;
using Heyzap;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// Shows the rewarded videos through Heyzap and runs the reward once a video is watched to
	/// the end; a reward bought with a video for the store is synchronised to the cloud at once.
	/// Kept across scene loads.
	/// </summary>
	public class HeyzapAdManager : MonoBehaviour
	{
		public static HeyzapAdManager Instance;

		private Action _onRewarded;
		private bool _isRewardForStore;

		void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
			HZIncentivizedAd.SetDisplayListener(OnIncentivizedAdStateChanged);
			HZInterstitialAd.SetDisplayListener(OnInterstitialAdStateChanged);
		}

		public bool IsRewardVideoAvailable()
		{
			return HZIncentivizedAd.IsAvailable("default");
		}

		public bool IsInterstitialAvailable()
		{
			return HZInterstitialAd.IsAvailable("default");
		}

		/// <summary>Shows an interstitial for the placement and runs onClosed once it is closed; runs onNotAvailable instead when there is none.</summary>
		public void ViewInterstitialAd(Action onClosed, Action onNotAvailable = null, bool isRewardForStore = true, string placement = "default")
		{
			View(HZInterstitialAd.IsAvailable, HZInterstitialAd.Show, onClosed, onNotAvailable, isRewardForStore, placement);
		}

		private void OnInterstitialAdStateChanged(string state, string tag)
		{
			OnIncentivizedAdStateChanged(state == "hide" ? "incentivized_result_complete" : state, tag);
		}

		/// <summary>Shows a rewarded video for the placement; runs onNotAvailable instead when there is none.</summary>
		public void ViewRewardBasedVideo(Action onRewarded, Action onNotAvailable = null, bool isRewardForStore = true, string placement = "default")
		{
			View(HZIncentivizedAd.IsAvailable, HZIncentivizedAd.Show, onRewarded, onNotAvailable, isRewardForStore, placement);
		}

		private void View(Func<string, bool> isAvailable, Action<string> show, Action onRewarded, Action onNotAvailable, bool isRewardForStore, string placement)
		{
			if (!isAvailable(placement))
			{
				if (onNotAvailable != null)
					onNotAvailable();
				return;
			}
			_onRewarded = onRewarded;
			_isRewardForStore = isRewardForStore;
			show(placement);
		}

		private void OnIncentivizedAdStateChanged(string state, string tag)
		{
			if (state == "incentivized_result_complete" && _onRewarded != null)
			{
				Action reward = _onRewarded;
				_onRewarded = null;
				reward();
				if (_isRewardForStore)
					AWSManager.Instance.SyncOnVideoAd();
			}
			else if (state == "incentivized_result_incomplete" || state == "failed")
			{
				_onRewarded = null;
			}
		}
	}
}

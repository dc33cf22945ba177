// Stand-in for the Heyzap ads SDK's interstitials: there is no ad network here, so an interstitial is shown at once and
// closed in the next frame. HZIncentivizedAd.SimulateNotAvailable (or ADS_NOT_AVAILABLE=1) makes none available.
using System;
using UnityEngine;

namespace Heyzap
{
    public static class HZInterstitialAd
    {
        static HZIncentivizedAd.AdDisplayListener _listener;

        public static void SetDisplayListener(HZIncentivizedAd.AdDisplayListener listener) { _listener = listener; }

        public static bool IsAvailable(string tag) { return !HZIncentivizedAd.SimulateNotAvailable; }

        /// <summary>Shows the interstitial: "show" now, then "hide" in the next frame.</summary>
        public static void Show(string tag)
        {
            _listener?.Invoke("show", tag);
            Action close = null;
            close = () =>
            {
                Engine.AfterUpdate -= close;
                _listener?.Invoke("hide", tag);
            };
            Engine.AfterUpdate += close;
        }
    }
}

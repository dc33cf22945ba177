// Stand-in for the Heyzap ads SDK's rewarded videos: there is no ad network here, so a video is shown at once and
// reported watched in the next frame. Setting ADS_NOT_AVAILABLE=1, or HZIncentivizedAd.SimulateNotAvailable from a
// test, makes every video report "not available".
using System;
using UnityEngine;

namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        static AdDisplayListener _listener;

        public static bool SimulateNotAvailable = Environment.GetEnvironmentVariable("ADS_NOT_AVAILABLE") == "1";

        public static void SetDisplayListener(AdDisplayListener listener) { _listener = listener; }

        public static bool IsAvailable(string tag) { return !SimulateNotAvailable; }

        /// <summary>Shows the video: "show" now, then "incentivized_result_complete" and "hide" in the next frame.</summary>
        public static void Show(string tag)
        {
            if (SimulateNotAvailable)
            {
                _listener?.Invoke("failed", tag);
                return;
            }
            _listener?.Invoke("show", tag);
            Action finish = null;
            finish = () =>
            {
                Engine.AfterUpdate -= finish;
                _listener?.Invoke("incentivized_result_complete", tag);
                _listener?.Invoke("hide", tag);
            };
            Engine.AfterUpdate += finish;
        }
    }
}

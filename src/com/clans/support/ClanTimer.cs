using System;
using System.Globalization;
using UnityEngine;

namespace com.clans.support
{
    /// <summary>When the clan's next war starts, with reminders 15 and 5 minutes before it.</summary>
    public class ClanTimer : MonoBehaviour
    {
        public static ClanTimer Instance;

        public DateTime warStartsAt;

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>The war starts at that time (universal time, as the clan server sends it).</summary>
        public void SetClanTimerFromUniversalTime(string universalTime)
        {
            warStartsAt = DateTime.Parse(universalTime, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            TimeSpan left = warStartsAt - DateTime.UtcNow;
            LNBase.ScheduleClanTimerNotification(left - TimeSpan.FromMinutes(15), left - TimeSpan.FromMinutes(5));
        }
    }
}

/*
 * Turns game actions into Firebase Analytics events. Every method passes straight to
 * FirebaseAnalytics.LogEvent: some use a fixed event name and parameter key, and others build the
 * event name by adding a prefix to the caller's string. Nothing is checked or buffered here, so
 * whatever strings the caller passes become event names and values as given.
 */
using Firebase.Analytics;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The game's analytics events, sent to Firebase Analytics.
    /// </summary>
    public static class Analytics
    {
        public static void LogLanguageSelection(string languageCode)
        {
            FirebaseAnalytics.LogEvent("LanguageSelection", "language", languageCode);
        }

        public static void LogEvent(string eventName)
        {
            FirebaseAnalytics.LogEvent(eventName);
        }

        public static void LogEventWithParam(string eventName, string parameterName, string value)
        {
            FirebaseAnalytics.LogEvent(eventName, parameterName, value);
        }

        public static void LogEventWithParam(string eventName, string parameterName, int value)
        {
            FirebaseAnalytics.LogEvent(eventName, parameterName, value);
        }

        public static void LogScreenView(string screenName)
        {
            FirebaseAnalytics.LogEvent("ScreenView", "screen", screenName);
        }

        public static void LogFeedItemClick(string itemName)
        {
            FirebaseAnalytics.LogEvent("FeedItemClick", "item", itemName);
        }

        /// <summary>
        /// The caller's item type is used as the event name itself, so each type is reported as its
        /// own event, with the id under itemId.
        /// </summary>
        public static void LogItemSelection(string itemType, int itemId)
        {
            FirebaseAnalytics.LogEvent(itemType, "itemId", itemId);
        }

        public static void LogEquippedGun(string gunName, int level)
        {
            // The gun name becomes part of the event name, so each gun is its own event. For
            // example, gunName "A" at level 3 logs event "EquippedGun_A" with level 3.
            FirebaseAnalytics.LogEvent("EquippedGun_" + gunName, "level", level);
        }

        public static void LogGunPurchase(string gunName, int level)
        {
            FirebaseAnalytics.LogEvent("GunPurchase_" + gunName, "level", level);
        }

        public static void LogGunUpgrade(string gunName, int level)
        {
            FirebaseAnalytics.LogEvent("GunUpgrade_" + gunName, "level", level);
        }

        public static void LogCummulativeValue(string valueName, int value)
        {
            FirebaseAnalytics.LogEvent("Cummulative_" + valueName, "value", value);
        }
    }
}

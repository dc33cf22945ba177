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
    }
}

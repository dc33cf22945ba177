// Stand-in for the I2 Localization plug-in (I2.Loc): the current language and the localise events. There are no
// translation sources here, so a term answers its own key.
namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();
        public delegate void OnLocalizeWithCodeCallback(string languageCode);

        public static event OnLocalizeCallback OnLocalizeEvent;

        /// <summary>The game's own event: raised with the new language's code after each language change.</summary>
        public static event OnLocalizeWithCodeCallback onLocalizeEventWithCode;

        public static string CurrentLanguage { get; private set; } = "English";
        public static string CurrentLanguageCode { get; private set; } = "en";

        public static void SetLanguageAndCode(string languageName, string languageCode)
        {
            if (CurrentLanguage == languageName && CurrentLanguageCode == languageCode) return;
            CurrentLanguage = languageName;
            CurrentLanguageCode = languageCode;
            OnLocalizeEvent?.Invoke();
            onLocalizeEventWithCode?.Invoke(languageCode);
        }

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, UnityEngine.GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            return Term;
        }
    }
}

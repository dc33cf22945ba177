using System;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The loading screen and the no-internet popup, kept across scene loads so a match can
    /// close the loading screen the menu opened.
    /// </summary>
    public class StartScreenUIManager : MonoBehaviour
    {
        public static StartScreenUIManager Instance;

        public GameObject loadingScreen;

        [Header("Internet popup")]
        public GameObject internetPopup;
        public Text internetPopupText;
        public GameObject retryButton;
        public GameObject closeButton;

        private Action _onRetry;

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Shows or hides the loading screen while the screen fader has the screen covered.
        /// onStart runs as the fade begins and onComplete once the screen is uncovered.
        /// </summary>
        public void EnableLoadingScreen(bool show, Action onStart = null, float fadeIn = 0.5f, float fadeOut = 0.5f, Action onComplete = null)
        {
            ScreenFader.Instance.StartFadeInOut(fadeIn, fadeOut, onStart, () =>
            {
                loadingScreen.SetActive(show);
            }, onComplete);
        }

        /// <summary>Hides the loading screen after the delay, in seconds.</summary>
        public void DisableLodingScreen(float delay)
        {
            this.InvokeAction(() => EnableLoadingScreen(false), delay);
        }

        /// <summary>
        /// Opens the popup with the localised message of messageKey (the no-internet message by
        /// default). Retry closes it and runs onRetry; close only closes it.
        /// </summary>
        public void ShowInternetPopup(Action onRetry = null, bool showRetryButton = true, bool showCloseButton = false, string messageKey = null)
        {
            _onRetry = onRetry;
            internetPopupText.text = I2.Loc.LocalizationManager.GetTranslation(messageKey ?? Constants.showInternetDefualt);
            retryButton.SetActive(showRetryButton);
            closeButton.SetActive(showCloseButton);
            internetPopup.SetActive(true);
        }

        public void OnRetryButtonClicked()
        {
            internetPopup.SetActive(false);
            if (_onRetry != null)
            {
                _onRetry();
            }
        }

        public void OnCloseButtonClicked()
        {
            internetPopup.SetActive(false);
        }
    }
}

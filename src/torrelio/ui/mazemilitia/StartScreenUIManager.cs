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

        public NoInternetPopup noInternetPopup;
        /// <summary>Set while the menu comes back after this device lost its LAN game.</summary>
        public bool disconnectedFromServerInLan;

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
            noInternetPopup.SetTextMessage(messageKey ?? Constants.showInternetDefualt, true, showRetryButton, showCloseButton);
            noInternetPopup.gameObject.SetActive(true);
        }

        public void OnRetryButtonClicked()
        {
            noInternetPopup.gameObject.SetActive(false);
            if (_onRetry != null)
            {
                _onRetry();
            }
        }

        public void OnCloseButtonClicked()
        {
            noInternetPopup.gameObject.SetActive(false);
        }
    }
}

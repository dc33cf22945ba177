using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The popup that tells the player the network is missing, with retry and close buttons.
    /// </summary>
    public class NoInternetPopup : MonoBehaviour
    {
        public Text messageText;
        public GameObject retryButton;
        public GameObject closeButton;

        /// <summary>Shows the message, the localised text of that term when localise is set, and the buttons asked for.</summary>
        public void SetTextMessage(string message, bool localise, bool showRetryButton, bool showCloseButton)
        {
            messageText.text = localise ? I2.Loc.LocalizationManager.GetTranslation(message) : message;
            retryButton.SetActive(showRetryButton);
            closeButton.SetActive(showCloseButton);
        }
    }
}

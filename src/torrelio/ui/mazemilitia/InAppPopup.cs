/*
 * In-app purchase popup that, on each enable, shows only the Android details text and buttons and
 * hides the iOS ones. The login button opens multiplayer through the main menu and then closes the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    public class InAppPopup : MonoBehaviour
    {
        public Text iosDetailsText;
        public Text androidDetailsText;

        public GameObject iosButtons;
        public GameObject androidButtons;

        void OnEnable()
        {
            iosDetailsText.gameObject.SetActive(false);
            androidDetailsText.gameObject.SetActive(true);
            iosButtons.SetActive(false);            
            androidButtons.SetActive(true);
        }

        public void OnLoginFbToBuyButtonClick()
        {
            MainMenuManager.Instance.OnMultiplayerButtonPressed();
            OnClickLaterButtonClicked();
        }

        public void OnClickLaterButtonClicked()
        {
            gameObject.SetActive(false);
        }
    }
}

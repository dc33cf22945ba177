using torrelio.ui.mazemilitia;
using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The online dashboard: quick play in a room of the chosen mode, or making a room of one's
    /// own through the mode and game set-up panels.
    /// </summary>
    public class OnlineCreateJoinPanel : MonoBehaviour
    {
        /// <summary>Shows this panel; the back button returns to the main menu.</summary>
        public void EnableInUi()
        {
            MainMenuManager.Instance.SetBackButtonPressEvent(() =>
            {
                MainMenuManager.Instance.EnableInUi();
                DisableInUi();
            }, true);
            gameObject.SetActive(true);
            MainMenuManager.Instance.EnableBackButton(true);
        }

        public void DisableInUi()
        {
            gameObject.SetActive(false);
        }

        public void OnQuickJoinButtonClicked()
        {
            NetworkManager.Instance.QuickJoin();
        }

        public void OnCreateButtonClicked()
        {
            DisableInUi();
            UIManager.Instance.online_ModeSelectPanel.EnableInUi();
        }
    }
}

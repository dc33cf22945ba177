using torrelio.ui.mazemilitia;
using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The set-up of a room of one's own: the maze vote sets the maze it is made with, and the
    /// create button makes the room.
    /// </summary>
    public class OnlineGameDataSetPanel : MonoBehaviour
    {
        /// <summary>Shows this panel; the back button returns to the mode panel.</summary>
        public void EnableInUi()
        {
            MainMenuManager.Instance.SetBackButtonPressEvent(() =>
            {
                gameObject.SetActive(false);
                UIManager.Instance.online_ModeSelectPanel.EnableInUi();
            }, true);
            gameObject.SetActive(true);
        }

        public void OnCreateButtonClicked()
        {
            NetworkManager.Instance.CreateRoom();
        }
    }
}

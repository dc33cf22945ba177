using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The list of players in a LAN game with this device's ready button; it closes once the match
    /// has the local player.
    /// </summary>
    public class LANPlayerListPanel : MonoBehaviour
    {
        public GameObject readyButton;

        public void EnableInUi()
        {
            gameObject.SetActive(true);
        }

        public void DisableInUi()
        {
            gameObject.SetActive(false);
        }

        public void DisableThisPanel()
        {
            DisableInUi();
        }

        public void EnableReadyButton(bool enable)
        {
            readyButton.SetActive(enable);
        }
    }
}

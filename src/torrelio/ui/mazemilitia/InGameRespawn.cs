using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The screen shown while the local player waits to respawn.
    /// </summary>
    public class InGameRespawn : MonoBehaviour
    {
        public GameObject chatButton;

        public void EnableChatButton()
        {
            chatButton.SetActive(true);
        }
    }
}

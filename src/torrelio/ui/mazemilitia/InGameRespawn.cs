using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The screen shown while the local player waits to respawn.
    /// </summary>
    public class InGameRespawn : MonoBehaviour
    {
        public GameObject chatButton;
        /// <summary>The latest chat message, shown for a while.</summary>
        public Text chatMessageLog;

        public void EnableChatButton()
        {
            chatButton.SetActive(true);
        }
    }
}

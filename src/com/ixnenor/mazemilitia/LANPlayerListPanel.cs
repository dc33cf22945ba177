using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The list of players in a LAN game; it closes once the match has the local player.
    /// </summary>
    public class LANPlayerListPanel : MonoBehaviour
    {
        public void DisableThisPanel()
        {
            gameObject.SetActive(false);
        }
    }
}

/*
 * Holds one row of a chat player list: a toggle whose state switches a background highlight, and a
 * name label filled from a PhotonPlayer.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class ChatingPlayer : MonoBehaviour
    {
        public Toggle playerToggle;
        public Text playerName;
        public PhotonPlayer photonPlayer;
        public Image bg;

        public void OnToggleChanged()
        {
            bg.enabled = playerToggle.isOn;
        }

        /// <summary>
        /// Needs photonPlayer assigned first, and leaves the row unselected.
        /// </summary>
        public void RefreshData()
        {
            playerName.text = photonPlayer.NickName;
            playerToggle.isOn = false;
        }
    }
}

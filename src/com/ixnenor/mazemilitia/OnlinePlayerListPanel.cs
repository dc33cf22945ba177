using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The players in the online room, with the button that invites friends to it; it shows again once the
    /// invitation has gone.
    /// </summary>
    public class OnlinePlayerListPanel : MonoBehaviour
    {
        public Text playerNames;
        public OnlineInviteFriendPanel inviteFriendPanel;
        public bool isInvitePanelEnable;

        void OnEnable()
        {
            playerNames.text = string.Join("\n", PhotonNetwork.playerList.Select(player => player.NickName));
        }

        public void OnEnableInUI()
        {
            gameObject.SetActive(true);
        }

        public void OnInviteButtonClicked()
        {
            gameObject.SetActive(false);
            inviteFriendPanel.gameObject.SetActive(true);
        }
    }
}

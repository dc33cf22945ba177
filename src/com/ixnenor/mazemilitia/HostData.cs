using System.Collections;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// A LAN host's card in the join list: its address, game name, mode and player counts.
    /// </summary>
    public class HostData : MonoBehaviour
    {
        public string ipAddress;
        public Text hostName;
        public Text modeName;
        public Text availableText;
        public Text joinedText;
        public GameMode gameMode;
        public bool isSignalGetting;

        /// <summary>A host heard no more within three seconds has gone: its card leaves the list.</summary>
        IEnumerator Start()
        {
            while (true)
            {
                yield return new WaitForSeconds(3f);
                if (!isSignalGetting)
                {
                    UIManager.Instance.lan_JoinGamePanel.RemoveFromHostList(ipAddress);
                    yield break;
                }
                isSignalGetting = false;
            }
        }

        /// <summary>Joins this host's game in its mode and maze: this device connects as its client and the lobby's players show.</summary>
        public void OnJoinButtonClicked()
        {
            GameModeManager.Instance.gameMode = GameManager.Instance.gametype = gameMode;
            UIManager.Instance.lan_GameDataSetPanel.MapSelectButtons(UIManager.Instance.lan_JoinGamePanel.broadcastResults[ipAddress].mazeName, true);
            Prototype.NetworkLobby.LobbyManager.s_Singleton.JoinHost(ipAddress);
            UIManager.Instance.lan_JoinGamePanel.EnablePlayerList();
            UIManager.Instance.lan_PlayerListPanel.EnableReadyButton(true);
        }

        public void OnJoinedValueChanged(int joined)
        {
            joinedText.text = "Joined : " + joined;
        }

        public void OnAvailableValueChanged(int available)
        {
            availableText.text = "Available : " + available;
        }
    }
}

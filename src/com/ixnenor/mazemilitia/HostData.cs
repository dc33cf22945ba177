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

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// A friend's row in the online invite list: picture, name, status (online, offline, or invite for a friend who
    /// does not play yet) and the toggle that picks the friend for the invitation.
    /// </summary>
    public class InvitableFriendToggle : MonoBehaviour
    {
        public RawImage profilePic;
        public Text nameText;
        public Text statusText;
        public Toggle toggle;
        public string fid;
        public string fname;
        public string url;
        public int fpriority;
        public bool isGameInstalled;
        public bool iWantToJoinMyFriend;
        public string roomName;
        public string gameType;

        public string StatusString
        {
            set { statusText.text = value; }
        }

        /// <summary>Shows the name once the panel has filled the row.</summary>
        public void StartSetData()
        {
            nameText.text = fname;
        }

        /// <summary>A ticked friend is among those the invitation goes to.</summary>
        public void OnToggleChanged()
        {
            List<string> selected = GetComponentInParent<OnlineInviteFriendPanel>().CurrentSelectedFCMFriend;
            selected.Remove(fid);
            if (toggle.isOn)
            {
                selected.Add(fid);
            }
        }
    }
}

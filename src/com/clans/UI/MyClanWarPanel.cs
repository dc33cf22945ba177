using System.Collections.Generic;
using UnityEngine;

namespace com.clans.UI
{
    /// <summary>The clan's war: the members fetched into it and the war's Photon room.</summary>
    public class MyClanWarPanel : MonoBehaviour
    {
        public List<string> members = new List<string>();

        /// <summary>A player quick fetched into the war answered: the player is one of its members.</summary>
        public void CheckForMemberWhenQuickFetchingPlayer(string uid)
        {
            if (!members.Contains(uid))
                members.Add(uid);
        }

        /// <summary>The war starts: the player joins its room.</summary>
        public void StartWarRoom(string roomName)
        {
            NetworkManager.Instance.JoinInvitedRoom(roomName);
        }
    }
}

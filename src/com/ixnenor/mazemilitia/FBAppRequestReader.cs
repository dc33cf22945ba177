using System.Collections.Generic;
using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The play invitations that arrived by push, for the join popup: one entry a request, the
    /// room, who sent it, the mode and the region, in four lists read in parallel.
    /// </summary>
    public class FBAppRequestReader : MonoBehaviour
    {
        public static FBAppRequestReader Instance;

        public List<string> roomnameList = new List<string>();
        public List<string> usernameList = new List<string>();
        public List<string> playmodeList = new List<string>();
        public List<string> regionList = new List<string>();

        void Awake()
        {
            Instance = this;
        }

        public void ReadFCMRequest(string roomname, string username, string playmode, string region)
        {
            roomnameList.Add(roomname);
            usernameList.Add(username);
            playmodeList.Add(playmode);
            regionList.Add(region);
            // An open join popup lists it at once.
            OnlineJoinPopupPanel popup = FindObjectOfType<OnlineJoinPopupPanel>();
            if (popup != null)
            {
                popup.SetFcmRequest();
            }
        }
    }
}

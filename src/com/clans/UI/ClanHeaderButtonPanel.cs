using com.clans.server;
using UnityEngine;

namespace com.clans.UI
{
    /// <summary>The clan screen's header: "my clan" for a player in a clan, "join a clan" otherwise.</summary>
    public class ClanHeaderButtonPanel : MonoBehaviour
    {
        public GameObject myClanButton;
        public GameObject joinClanButton;

        public void CheckForClanJoin()
        {
            bool inClan = ClanManager.Instance.MyClanId != null;
            myClanButton.SetActive(inClan);
            joinClanButton.SetActive(!inClan);
        }
    }
}

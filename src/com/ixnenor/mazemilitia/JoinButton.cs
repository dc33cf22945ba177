using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// One pending play invitation in the join popup: who sent it, the room, its mode and region,
    /// and the Facebook request id for one that came as an app request. Yes joins the room; either
    /// answer takes the invitation off the popup and off the pushed invitations.
    /// </summary>
    public class JoinButton : MonoBehaviour
    {
        public string username;
        public string roomname;
        public string playmode;
        public string regionCode;
        public string id;
        public bool isFBRequest;

        public void YesButtonClicked()
        {
            NetworkManager.Instance.JoinInvitedRoom(roomname);
            NoButtonClicked();
        }

        public void NoButtonClicked()
        {
            GetComponentInParent<OnlineJoinPopupPanel>().currentRequestList.Remove(isFBRequest ? id : username);
            if (!isFBRequest)
            {
                FBAppRequestReader reader = FBAppRequestReader.Instance;
                int index = reader.usernameList.IndexOf(username);
                reader.roomnameList.RemoveAt(index);
                reader.usernameList.RemoveAt(index);
                reader.playmodeList.RemoveAt(index);
                reader.regionList.RemoveAt(index);
            }
            Destroy(gameObject);
        }
    }
}

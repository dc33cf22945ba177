using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    /// <summary>A friend's row in the invite list: picture, name, the reward it earns (cash or gold) and its toggle.</summary>
    public class FreeFriendInvite : MonoBehaviour
    {
        public RawImage profilePicture;
        public Text friendName;
        public string fid;
        public Toggle toggle;
        public GameObject cashImage;
        public GameObject goldImage;

        public void ImageEnableManage(bool showCash, bool showGold)
        {
            cashImage.SetActive(showCash);
            goldImage.SetActive(showGold);
        }

        /// <summary>A ticked friend is among those the invitation goes to.</summary>
        public void OnToggleChanged()
        {
            System.Collections.Generic.List<string> invited = GetComponentInParent<InviteFriendGunSelect>().fidlist;
            invited.Remove(fid);
            if (toggle.isOn)
            {
                invited.Add(fid);
            }
        }
    }
}

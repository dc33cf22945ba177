using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace com.clans.UI
{
    /// <summary>Where a player without a clan joins one; its quick join button asks to be put in any clan.</summary>
    public class JoinClanPanel : MonoBehaviour
    {
        public Text quickJoinButtonText;

        public void SetQuickJoinButtonText(string term)
        {
            quickJoinButtonText.text = LocalizationManager.GetTranslation(term);
        }
    }
}

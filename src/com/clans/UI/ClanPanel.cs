using UnityEngine;

namespace com.clans.UI
{
    /// <summary>The clan screen: its header buttons and its four panels, one shown at a time.</summary>
    public class ClanPanel : MonoBehaviour
    {
        public ClanHeaderButtonPanel headerButtonPanel;
        public JoinClanPanel joinClanPanel;
        public GameObject myClanPanel;
        public MyClanWarPanel myClanWarPanel;
        public GameObject createClanPanel;

        /// <summary>Shows the panels asked for: joining a clan, the player's clan, its war, making a clan.</summary>
        public void ChangeClanPanels(bool join, bool myClan, bool war, bool create)
        {
            joinClanPanel.gameObject.SetActive(join);
            myClanPanel.SetActive(myClan);
            myClanWarPanel.gameObject.SetActive(war);
            createClanPanel.SetActive(create);
        }
    }
}

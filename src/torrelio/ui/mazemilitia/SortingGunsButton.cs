/*
 * Gathers the upgraders of gun buttons that are unlocked in Gamedata, then calls SortingsButtons
 * on that list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace torrelio.ui.mazemilitia
{
    public class SortingGunsButton : MonoBehaviour
    {
        public List<Button> gunButtons = new List<Button>();
        public List<GunWeaponUpgrader> weaponUpgrader = new List<GunWeaponUpgrader>();

        public void SortList()
        {
            // The list is cleared first, so each call starts from scratch.
            weaponUpgrader.Clear();

            for (int i = 0; i < gunButtons.Count; i++)
            {
                // A button matches when its GameObject name appears in Gamedata.Unlockgun.
                if (DataManager.Instance.Gamedata.Unlockgun.Contains(gunButtons[i].name))
                {
                    weaponUpgrader.Add(gunButtons[i].GetComponent<GunWeaponUpgrader>());
                }
            }
            if (weaponUpgrader != null)
            {
                SortingsButtons();
            }
        }

        public void SortingsButtons()
        {
            for(int i = 0;i < weaponUpgrader.Count; i++)
            {
            }

        }
	}
}

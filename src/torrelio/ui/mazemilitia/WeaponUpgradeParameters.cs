/*
 * Serializable value records used by the weapon data: stats for each upgrade level, unlock pricing
 * and level, and ammo settings.
 */
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    [System.Serializable]
    public class WeaponUpgradeParameters{
		public int price;
		public float damage;
		public float range;
		public float fireRate;
        public int clipsize;
        public int minutes;
        /// <summary>
        /// GunUpgradePopup shows this as killTimeAbsolute minus killTime.
        /// </summary>
        public float killTime;
        /// <summary>
        /// Weapon will take how many seconds to reload
        /// 0 Reload speed is not allowed
        /// </summary>
        public float reloadSpeed=1;

        public AmmoParameters ammoParameters = new AmmoParameters();
    }
    [System.Serializable]
    public class WeaponUnlockParameters{
        public int price;
        public int rentPrice;
        /// <summary>
        /// WeaponUpgradeDataHolder compares this with the level passed to its level queries.
        /// </summary>
        public int fixedLevel;
    }

    [System.Serializable]
    public class AmmoParameters{
        public int defaultAmmo;
        public int ammoPrice;
        /// <summary>
        /// Defaults to 1.
        /// </summary>
        public int ammoToPurchase = 1;
    }
}

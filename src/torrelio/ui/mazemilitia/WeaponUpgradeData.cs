/*
 * Serialized static data for one weapon: its category, its default and per-level parameters,
 * unlock and ammo settings, and an id. WeaponUpgradeDataHolder finds entries with List.IndexOf,
 * which calls the Equals below. Lookups probe either by name or by id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityToolbag;
namespace torrelio.ui.mazemilitia
{
    [System.Serializable]
    public class WeaponUpgradeData : System.IEquatable<WeaponUpgradeData>{
		public string name;
        public WeaponCategory weaponCategory;
        public WeaponUpgradeParameters defaultParameters = new WeaponUpgradeParameters();
        [Reorderable]
        public List<WeaponUpgradeParameters> weaponUpgradeParameters = new List<WeaponUpgradeParameters>();
        public WeaponUnlockParameters weaponUnlockParameters = new WeaponUnlockParameters();
        public AmmoParameters ammoParameters = new AmmoParameters();
        /// <summary>
        /// An entry left at 255 has the same id as every name-only probe.
        /// </summary>
        public byte weaponId = 255;
        public short deathImpactForce = 40;

        public bool Equals(WeaponUpgradeData other)
        {
            if (other == null) return false;

            if (!string.IsNullOrEmpty(other.name))
            {
                if (other.name == this.name)
                {
                    return true;
                }
                // A name probe keeps weaponId 255, so its id must not match an entry whose id is
                // still 255.
                return false;
            }
            // Without a name, ids decide.
            if (other.weaponId == this.weaponId)
            {
                return true;
            }
            return false;
        }
    }

}

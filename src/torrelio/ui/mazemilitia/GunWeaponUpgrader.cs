/*
 * Keeps one gun's upgrade state: a level index into a list of per-level parameters, plus an ammo
 * count. Both are mirrored in DataManager's Gamedata under the gun's name. Static data is copied
 * from WeaponUpgradeDataHolder by LoadDataFromDisk, and saved values are read back by OnEnable.
 * Level changes write to Gamedata and call SaveGameData. The parameter getters handle out-of-range
 * levels in different ways, as noted on each one.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityToolbag;


namespace torrelio.ui.mazemilitia{
    public class GunWeaponUpgrader:System.IEquatable<GunWeaponUpgrader>{
        public string gunName;
        private WeaponUpgradeData weaponUpgradeData;

        [HideInInspector]
        public List<WeaponUpgradeParameters> weaponUpgardes = new List<WeaponUpgradeParameters>();
        [HideInInspector]
        public WeaponUpgradeParameters defaultParameters = new WeaponUpgradeParameters();
        [HideInInspector]
        public WeaponUnlockParameters weaponUnlockParameters = new WeaponUnlockParameters();
        [HideInInspector]
        public AmmoParameters ammoParameters = new AmmoParameters();

        /// <summary>
        /// -1 means no upgrade bought yet. Any other value indexes weaponUpgardes.
        /// </summary>
        public int upgradeLevel=-1;
        public int ammo;

        public GunWeaponUpgrader(string gunName){
            this.gunName = gunName;
        }

        /// <summary>
        /// Disk data must load first, because LoadData seeds ammo from ammoParameters.defaultAmmo.
        /// </summary>
        public void Awake(){
            LoadDataFromDisk();
            LoadData();
        }

        /// <summary>
        /// A plain method called by LoadData. It only overwrites a field when Gamedata has an entry
        /// for gunName, so otherwise upgradeLevel keeps its current value.
        /// </summary>
        public void OnEnable(){
            if(DataManager.Instance.Gamedata.upgradeLevel.Contains(gunName))
            {
                upgradeLevel = DataManager.Instance.Gamedata.upgradeLevel[gunName];
            }
            
            if(DataManager.Instance.Gamedata.ammoCount.Contains(gunName))
            {
                ammo = DataManager.Instance.Gamedata.ammoCount[gunName];
            }
        }

        void LoadDataFromDisk(){
                // Requires an entry named gunName in the holder. The lists and parameter objects
                // are taken from that entry directly.
                weaponUpgradeData= WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(gunName);
                weaponUpgardes = weaponUpgradeData.weaponUpgradeParameters;
                defaultParameters = weaponUpgradeData.defaultParameters;
                weaponUnlockParameters = weaponUpgradeData.weaponUnlockParameters;
                ammoParameters = weaponUpgradeData.ammoParameters;
        }

        public void LoadData(){
			// On first use, the gun's ammo entry is created with the default ammo.
			if (!DataManager.Instance.Gamedata.ammoCount.Contains(gunName))
			{
				DataManager.Instance.Gamedata.ammoCount.Add(gunName, ammoParameters.defaultAmmo);
				ammo = ammoParameters.defaultAmmo;
			}
			else
			{
				ammo = DataManager.Instance.Gamedata.ammoCount[gunName];
			}
            OnEnable();
        }

        /// <summary>
        /// Advances one level and saves it. Past the end, the increment is undone. With 3 upgrades
        /// and level 2, level 3 is out of range, so it stays at 2 and the last entry is returned.
        /// With no upgrades it stays at -1 and the default parameters are returned.
        /// </summary>
        public WeaponUpgradeParameters GotoNextUpgrade(){
            upgradeLevel++;
            if (weaponUpgardes.Count > upgradeLevel)
            {
				if (DataManager.Instance.Gamedata.upgradeLevel.Contains(gunName))
				{
					DataManager.Instance.Gamedata.upgradeLevel[gunName] = upgradeLevel;
				}
				else
				{
					DataManager.Instance.Gamedata.upgradeLevel.Add(gunName, upgradeLevel);
				}
                DataManager.Instance.SaveGameData();
                return weaponUpgardes[upgradeLevel];
            }
            else
            {
				upgradeLevel--;
				DataManager.Instance.SaveGameData();
				return GetlastLevelUpgradeParameters();
            }
        }

        /// <summary>
        /// Writes upgradeLevel minus one to Gamedata and saves, then restores the in-memory field.
        /// From level 2, the stored entry becomes 1 while upgradeLevel stays 2.
        /// </summary>
        public void ReverseGunUpgrade()
        {
            upgradeLevel --;
            if(weaponUpgardes.Count > upgradeLevel)
            {
                if (DataManager.Instance.Gamedata.upgradeLevel.Contains(gunName))
                {
                    DataManager.Instance.Gamedata.upgradeLevel[gunName] = upgradeLevel;
                }
                else
                {
                    DataManager.Instance.Gamedata.upgradeLevel.Add(gunName, upgradeLevel);
                }
                DataManager.Instance.SaveGameData();
            }
            upgradeLevel++;
            DataManager.Instance.SaveGameData();
        }

        public WeaponUpgradeParameters GetNextUpgradeParameters()
        {
            // At or past the last level, this returns the last entry, or the default parameters
            // when there is none. From level -1 it returns the first entry.
            if (weaponUpgardes.Count > upgradeLevel + 1) {
				return weaponUpgardes[upgradeLevel + 1];
			}
			else {
				return GetlastLevelUpgradeParameters();
			}
		}

        /// <summary>
        /// Clamps to the list. With 3 entries, -1 gives entry 0, 1 gives entry 1, and 5 gives entry
        /// 2.
        /// </summary>
        public WeaponUpgradeParameters GetUpgradeParametersofLevel(int upgradeLevel){
			if (upgradeLevel < 0 && weaponUpgardes.Count > 0) {
				return weaponUpgardes[0];
			}
			else if (weaponUpgardes.Count > upgradeLevel) {
				return weaponUpgardes[upgradeLevel];
			}
			else {
				return weaponUpgardes[weaponUpgardes.Count - 1];
			}
		}

		/// <summary>
		/// Unlike GetUpgradeParametersofLevel, a level past the end gives defaultParameters: level
		/// 5 with 3 entries returns the defaults.
		/// </summary>
		public WeaponUpgradeParameters GetCurrentLevelUpgradeParameters(){
            if (upgradeLevel == -1)
            {
                return defaultParameters;
			}else if (weaponUpgardes.Count > upgradeLevel)
            {
				return weaponUpgardes[upgradeLevel];
            }
			return defaultParameters;
		}

        public WeaponUpgradeParameters GetlastLevelUpgradeParameters()
        {
			if (weaponUpgardes.Count > 0) {
				return weaponUpgardes[weaponUpgardes.Count - 1];
			}
			return defaultParameters;
		}

		/// <summary>
		/// Guns compare by gunName alone, which List.Contains and IndexOf use.
		/// </summary>
		public bool Equals(GunWeaponUpgrader other)
		{
			return this.gunName == other.gunName;
		}
	}

}

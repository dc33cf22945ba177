/*
 * Provides one shared list of WeaponUpgradeData, loaded once from Resources. Lookups build a probe
 * WeaponUpgradeData holding only a name or only an id, then find the entry with List.IndexOf and
 * WeaponUpgradeData.Equals. Misses return null or WeaponCategory.None. The level queries collect
 * distinct weapon names by each entry's fixedLevel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    [System.Serializable]
    public class WeaponUpgradeDataHolder: ScriptableObject
    {
        /// <summary>
        /// Cached after the first access to Instance.
        /// </summary>
        private static WeaponUpgradeDataHolder instance;

        public List<WeaponUpgradeData> weaponUpgradeDataList = new List<WeaponUpgradeData>();

        public static WeaponUpgradeDataHolder Instance
        {
            get
            {
                if(instance==null)
                {
                    // Loaded from a Resources asset named "WeaponDataHolder".
                    instance = Resources.Load("WeaponDataHolder") as WeaponUpgradeDataHolder;
                    if(instance==null)
                    {
                        // Without the asset, an empty holder is created, so every lookup misses.
                        instance = WeaponUpgradeDataHolder.CreateInstance<WeaponUpgradeDataHolder>();
                    }
                }
                return instance;
            }
        }

        public WeaponUpgradeData GetWeaponUpgradeDataOf(string weapoName){
            // A probe with only a name set, so Equals compares names.
            WeaponUpgradeData weaponUpgradeData = new WeaponUpgradeData();
            weaponUpgradeData.name = weapoName;

            int index = weaponUpgradeDataList.IndexOf(weaponUpgradeData);
            if(index!=-1){
                return weaponUpgradeDataList[index];
            }
            return null;
        }

        public WeaponUpgradeData GetWeaponUpgradeDataOf(byte weaponId){
            // A probe with no name, so Equals compares weaponId.
            WeaponUpgradeData weaponUpgradeData = new WeaponUpgradeData();
            weaponUpgradeData.weaponId = weaponId;

            int index = weaponUpgradeDataList.IndexOf(weaponUpgradeData);
            if (index != -1) { 
                return weaponUpgradeDataList[index];
            }
            return null;
        }

        public List<string> GetWeaponsAtLevel(int level){
            List<string> weaponNames = new List<string>();
            for(int i=0;i<weaponUpgradeDataList.Count;i++){
                // Matches only one exact level. Names appear once each, in list order.
                if(weaponUpgradeDataList[i].weaponUnlockParameters.fixedLevel == level){
                    if(!weaponNames.Contains(weaponUpgradeDataList[i].name))
                    {
                        weaponNames.Add(weaponUpgradeDataList[i].name);
                    }
                }
            }
            return weaponNames;
        }

        public List<string> GetWeaponsDownAtLevel(int level){
            List<string> weaponNames = new List<string>();
            for(int i=0;i<weaponUpgradeDataList.Count;i++){
                // Includes every level up to the given one. With fixedLevel values 1, 3 and 5 and
                // level 3, the first two names are returned.
                if(weaponUpgradeDataList[i].weaponUnlockParameters.fixedLevel<=level){
                    if(!weaponNames.Contains(weaponUpgradeDataList[i].name))
                    {
                        weaponNames.Add(weaponUpgradeDataList[i].name);
                    }
                }
            }
            return weaponNames;
        }

        public WeaponCategory GetCategoryOfWeapon(string weaponName){
            WeaponUpgradeData weaponUpgradeData = new WeaponUpgradeData();
            weaponUpgradeData.name = weaponName;
            int index = weaponUpgradeDataList.IndexOf(weaponUpgradeData);
            if(index!=-1){
                return weaponUpgradeDataList[index].weaponCategory;
            }
            // WeaponCategory.None means no entry has that name.
            return WeaponCategory.None;
        }

        public WeaponCategory GetCategoryOfWeapon(byte weaponId){
            WeaponUpgradeData weaponUpgradeData = new WeaponUpgradeData();
            weaponUpgradeData.weaponId = weaponId;
            int index = weaponUpgradeDataList.IndexOf(weaponUpgradeData);
            if (index != -1) {
                return weaponUpgradeDataList[index].weaponCategory;
            }
            return WeaponCategory.None;
        }
    }
}

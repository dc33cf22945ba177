using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The player's inventory as the weapon scripts see it: the held weapon's clip and reserve (kept
    /// in its WeaponCommonProperties and shown on the match screen), the grenades the armory sold,
    /// whether the weapon may be switched, the crosshair, and the weapon events sent to the others.
    /// Weapon numbers are the order of the player's weapons.
    /// </summary>
    public class weaponselector : MonoBehaviour
    {
        public const string GrenadeName = "FragGrenade";

        public WeaponManager weaponManager;
        public GameObject aim;                    // The crosshair.
        public int grenade;
        public float lastGrenade = -1f;
        public bool CanSwitch = true;
        public bool[] HaveWeapons = new bool[0];

        private WeaponCommonProperties Current
        {
            get { return weaponManager.currentWeapon; }
        }

        /// <summary>The held weapon's rounds in the clip.</summary>
        public int CurrentAmmo
        {
            get { return Current.CurrentAmmo; }
            set
            {
                Current.UpdateCurrentAmmoCount(value);
                ShowAmmo();
            }
        }

        private void Start()
        {
            grenade = DataManager.Instance.Gamedata.ammoCount.Contains(GrenadeName) ? DataManager.Instance.Gamedata.ammoCount[GrenadeName] : 0;
            if (HaveWeapons.Length == 0)
            {
                HaveWeapons = new bool[weaponManager.weapons.Count];
            }
        }

        public void InitCurrentWeaponAmmo(int totalAmmo)
        {
            Current.UpdateTotalAmmoCount(totalAmmo);
            ShowAmmo();
        }

        /// <summary>The held weapon's reserve changed: shown, and sent to the other players.</summary>
        public void UpdateCurrentWeaponAmmo(int totalAmmo)
        {
            Current.UpdateTotalAmmoCount(totalAmmo);
            ShowAmmo();
            weaponManager.SendWeaponAmmoCount(Current.weaponId, Current.CurrentAmmo, totalAmmo);
        }

        public void ShowAim(bool show)
        {
            aim.SetActive(show);
        }

        public void ReloadWeapon()
        {
            weaponManager.SendWeaponReloadEvent();
        }

        public void FireWeapon()
        {
            weaponManager.SendWeaponFireEvent();
        }

        /// <summary>A launcher fired its projectile from that place; the others see the shot.</summary>
        public void FireWeapon(Vector3 position, Quaternion rotation)
        {
            weaponManager.SendWeaponFireEvent();
        }

        /// <summary>One grenade is used up, in the save data too.</summary>
        public void ThrowGrenade()
        {
            grenade = Mathf.Max(0, grenade - 1);
            DataManager.Instance.Gamedata.ammoCount[GrenadeName] = grenade;
            DataManager.Instance.SaveGameData();
        }

        /// <summary>The held weapon's animation trigger (the shield raised or lowered), for the others' copies.</summary>
        public void StateChangeTrigger(string trigger)
        {
            Current.OnAnimationTrigger(trigger);
        }

        public void playSwithSound()
        {
            AudioManager.Instance.PlaySFX("switchweapon", transform, 100f);
        }

        /// <summary>A clip picked up adds its rounds to that weapon's reserve.</summary>
        public void PickAmmo(int weaponNumber, int ammo)
        {
            WeaponCommonProperties weapon = new List<WeaponCommonProperties>(weaponManager.weapons.Values)[weaponNumber];
            weapon.UpdateAmmoCount(weapon.CurrentAmmo, weapon.TotalAmmo + ammo);
            weapon.OnAmmoCountUpdated(weapon.CurrentAmmo, weapon.TotalAmmo);
            ShowAmmo();
        }

        private void ShowAmmo()
        {
            if (weaponManager.IsLocalPlayer() && MainMenuManager.Instance != null)
            {
                MainMenuManager.Instance.inGamePlayui.gunStatus.SetGunAmmoText();
            }
        }
    }
}

using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The player's inventory as the weapon scripts see it: the held weapon's clip and reserve (kept
    /// in its WeaponCommonProperties and shown on the match screen), the grenades, C4 and medkits the
    /// armory sold, whether the weapon may be switched, the weapons picked up, the crosshair, and the
    /// weapon events sent to the others. Weapon numbers are the order of the player's weapons.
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

        /// <summary>How many of each equipment (grenade, remote C4, medkit) this match has used.</summary>
        private readonly Dictionary<string, int> _used = new Dictionary<string, int>();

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
            // The grenades this match allows: those the player owns, up to the limit that the item perks raise.
            grenade = Mathf.Min(Owned(GrenadeName), MainMenuManager.Instance.fragGrenadeUsageLimit);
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

        /// <summary>
        /// A launcher fired its projectile from that place: the others' copies fire it from there too, through its fire
        /// event and then the relay's one message with a place and a direction (WeaponManager.OnThrowGrenade), which
        /// without the fire event before it is a grenade.
        /// </summary>
        public void FireWeapon(Vector3 position, Quaternion rotation)
        {
            FireWeapon();
            weaponManager.SendThrowGrenadeEvent(position, rotation * Vector3.forward);
        }

        /// <summary>
        /// A throw begins. The thrower first checks that there is a grenade, so the local player's grenade is used up
        /// once it has left the hand; another player's throw uses none of this device's.
        /// </summary>
        public void ThrowGrenade()
        {
            if (weaponManager.IsLocalPlayer())
            {
                Thrower.grenadeThrown += GrenadeThrown;
            }
        }

        private void GrenadeThrown()
        {
            Thrower.grenadeThrown -= GrenadeThrown;
            grenade = Mathf.Max(0, grenade - 1);
            UseEquipment(GrenadeName, MainMenuManager.Instance.fragGrenadeUsageLimit);
        }

        public throwgrenade Thrower
        {
            get { return weaponManager.weapons[GrenadeName].GetComponent<throwgrenade>(); }
        }

        /// <summary>
        /// Uses up one of that equipment the player owns (a grenade, a remote C4, a medkit), in the save data too,
        /// unless this match has used its limit of it; says whether one was used.
        /// </summary>
        public bool UseEquipment(string name, int usageLimit)
        {
            int used;
            _used.TryGetValue(name, out used);
            if (used >= usageLimit || Owned(name) <= 0)
            {
                return false;
            }
            _used[name] = used + 1;
            DataManager.Instance.Gamedata.ammoCount[name] = Owned(name) - 1;
            DataManager.Instance.SaveGameData();
            return true;
        }

        private static int Owned(string name)
        {
            return DataManager.Instance.Gamedata.ammoCount.Contains(name) ? DataManager.Instance.Gamedata.ammoCount[name] : 0;
        }

        /// <summary>The held weapon's animation trigger (the shield raised or lowered), sent to the others' copies.</summary>
        public void StateChangeTrigger(string trigger)
        {
            weaponManager.playerManager.animationController.TriggerAnimation(trigger);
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

        public void ShowAmmo()
        {
            if (weaponManager.IsLocalPlayer() && MainMenuManager.Instance != null)
            {
                MainMenuManager.Instance.inGamePlayui.gunStatus.SetGunAmmoText();
            }
        }
    }
}

using System.Collections.Generic;
using UnityEngine;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The player's weapons: which one is held, and the weapon events sent to the other players
    /// and received from them.
    /// </summary>
    public class WeaponManager : MonoBehaviour, IWeaponManagerParticipant
    {
        public PlayerManager playerManager;
        public LaserBeam laserBeam;
        public WeaponCommonProperties currentWeapon;
        public List<WeaponCommonProperties> weapons = new List<WeaponCommonProperties>();

        [SerializeField]
        private bool _isAi;

        public WeaponManagerMediator Mediator { get; set; }

        public bool IsAI
        {
            get { return _isAi; }
            set { _isAi = value; }
        }

        public bool IsServer()
        {
            return Mediator.IsServer();
        }

        public bool IsLocalPlayer()
        {
            return Mediator.IsLocalPlayer();
        }

        /// <summary>The local player's weapons are made ready and the equipped primary is taken.</summary>
        public void Initialization()
        {
            for (int i = 0; i < weapons.Count; i++)
            {
                weapons[i].InitializeWeapon();
                weapons[i].SetPlayerAuthorityStatus(IsLocalPlayer());
            }
            SwitchWeapon(DataManager.Instance.Gamedata.equipedPrimaryGunName);
        }

        /// <summary>Holds the weapon of that name; the others are put away.</summary>
        public void SwitchWeapon(string weaponName)
        {
            for (int i = 0; i < weapons.Count; i++)
            {
                bool isCurrent = weapons[i].weaponName == weaponName;
                weapons[i].gameObject.SetActive(isCurrent);
                if (isCurrent)
                {
                    currentWeapon = weapons[i];
                }
            }
            SendCurrentWeaponName();
        }

        public void SendCurrentWeaponName()
        {
            // An upgrade level of -1 (no upgrade) goes out as 255, which loads the default values.
            SendWeaponChangedEvent(currentWeapon.weaponId, unchecked((byte)currentWeapon.UpgradeLevel));
        }

        /// <summary>A weapon without camera mode data is shown in every mode.</summary>
        public bool SupportsCameraMode(byte weaponId, CameraMode cameraMode)
        {
            WeaponCommonProperties weapon = GetWeapon(weaponId);
            return weapon == null || weapon.supportedCameraModes.Contains(cameraMode);
        }

        private WeaponCommonProperties GetWeapon(byte weaponId)
        {
            for (int i = 0; i < weapons.Count; i++)
            {
                if (weapons[i].weaponId == weaponId)
                {
                    return weapons[i];
                }
            }
            return null;
        }

        #region IWeaponManagerParticipant
        public void SendWeaponChangedEvent(byte weaponId, byte upgradeLevel)
        {
            Mediator.SendWeaponChangedEvent(weaponId, upgradeLevel);
        }

        public void SendWeaponFireEvent()
        {
            Mediator.SendWeaponFireEvent();
        }

        public void SendWeaponReloadEvent()
        {
            Mediator.SendWeaponReloadEvent();
        }

        public void SendThrowGrenadeEvent()
        {
            Mediator.SendThrowGrenadeEvent();
        }

        public void SendThrowGrenadeEvent(Vector3 origin, Vector3 lookDirection)
        {
            Mediator.SendThrowGrenadeEvent(origin, lookDirection);
        }

        public void SendRemoterFireEvent()
        {
            Mediator.SendRemoterFireEvent();
        }

        public void SendWeaponAmmoCount(byte weaponId, int currentAmmo, int totalAmmo)
        {
            Mediator.SendWeaponAmmoCount(weaponId, currentAmmo, totalAmmo);
        }

        public void SendYouPickedUpWeaponOf(int playerId)
        {
            Mediator.SendYouPickedUpWeaponOf(playerId);
        }

        /// <summary>Another player's copy takes the weapon that player now holds, at its level.</summary>
        public void OnWeaponChangedListener(byte weaponId, byte upgradeLevel)
        {
            WeaponCommonProperties weapon = GetWeapon(weaponId);
            if (weapon != null)
            {
                SwitchWeapon(weapon.weaponName);
                weapon.LoadWeaponUpgradeData(upgradeLevel);
            }
        }

        /// <summary>An animation trigger another player's copy received goes to the weapon it holds.</summary>
        public void TriggerStateChange(string trigger)
        {
            currentWeapon.OnAnimationTrigger(trigger);
        }

        public void OnWeaponFire()
        {
            currentWeapon.FireReceived();
        }

        public void OnWeaponReload()
        {
            currentWeapon.ReloadReceived();
        }

        public void OnThrowGrenade()
        {
            currentWeapon.ThrowgrenadeReceived();
        }

        public void OnThrowGrenade(Vector3 origin, Vector3 lookDirection)
        {
            currentWeapon.FireReceived(origin, Quaternion.LookRotation(lookDirection));
        }

        /// <summary>The remote C4's detonator is that weapon's fire.</summary>
        public void OnRemoterFire()
        {
            currentWeapon.FireReceived();
        }

        public void ReceiveWeaponAmmoCount(byte weaponId, int currentAmmo, int totalAmmo)
        {
            WeaponCommonProperties weapon = GetWeapon(weaponId);
            if (weapon != null)
            {
                weapon.UpdateAmmoCountFromRemote(currentAmmo, totalAmmo);
            }
        }

        /// <summary>The player of that id picked up the weapon this player dropped.</summary>
        public void ReceiveYouPickedUpWeaponOf(int playerId)
        {
            currentWeapon.ThisWeaponPickedUpByOther();
        }
        #endregion

        private void Awake()
        {
            WeaponManagerMediator.CreateInstance(this);
        }
    }
}

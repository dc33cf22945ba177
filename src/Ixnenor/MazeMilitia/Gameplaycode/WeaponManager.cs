using System.Collections.Generic;
using PathologicalGames;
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
        public const string ModelName = "Model";
        public const string RemoteC4Name = "RemoteC4";

        public PlayerManager playerManager;
        public LaserBeam laserBeam;
        public weaponselector weaponselector;
        public WeaponCommonProperties currentWeapon;
        /// <summary>The remote C4's bomb, placed from the pool "Bullet".</summary>
        public GameObject remoteBomb;

        /// <summary>The player's weapons by name, in the order they are on the player: the first-person ones and the ones the others see (the same weapons here).</summary>
        public Dictionary<string, WeaponCommonProperties> weapons = new Dictionary<string, WeaponCommonProperties>();
        public Dictionary<string, WeaponCommonProperties> weaponsThirdPerson;

        [SerializeField]
        private bool _isAi;
        private remotebomb _placedBomb;
        private bool _launcherFired;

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

        /// <summary>
        /// The local player's weapons are made ready, each put back in the model's right hand and handed
        /// the parts of its model, and the equipped primary is taken.
        /// </summary>
        public void Initialization()
        {
            foreach (WeaponCommonProperties weapon in weapons.Values)
            {
                Transform model = weapon.transform.Find(ModelName);
                weapon.InitializeWeapon();
                weapon.transform.SetParent(playerManager.thirdPersonAnimationController.rightHandWeapons, false);
                weapon.transform.localPosition = Vector3.zero;
                weapon.transform.localRotation = Quaternion.identity;
                weapon.SetPlayerAuthorityStatus(IsLocalPlayer());
                if (model != null)
                {
                    weapon.SetReferencesInWeapon(ModelReferences(model));
                }
            }
            SwitchWeapon(DataManager.Instance.Gamedata.equipedPrimaryGunName);
        }

        /// <summary>Holds the weapon of that name in the model's right hand; the others are put away there.</summary>
        public void SwitchWeapon(string weaponName)
        {
            foreach (WeaponCommonProperties weapon in weapons.Values)
            {
                bool isCurrent = weapon.weaponName == weaponName;
                weapon.gameObject.SetActive(isCurrent);
                if (isCurrent)
                {
                    currentWeapon = weapon;
                }
            }
            weaponselector.ShowAmmo();
            SendCurrentWeaponName();
        }

        /// <summary>The local player's grenade leaves its hand: the others throw it from there too.</summary>
        public void ThrowGrenade(Vector3 origin, Vector3 lookDirection)
        {
            SendThrowGrenadeEvent(origin, lookDirection);
        }

        /// <summary>Fires the held weapon as its fire button would.</summary>
        public void TriggerWeaponFire()
        {
            currentWeapon.OnFireInputTriggered();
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
            foreach (WeaponCommonProperties weapon in weapons.Values)
            {
                if (weapon.weaponId == weaponId)
                {
                    return weapon;
                }
            }
            return null;
        }

        /// <summary>
        /// A weapon's model hands its parts in order: its Animation, then each child as its camera
        /// if it has one, else its transform.
        /// </summary>
        private static List<Component> ModelReferences(Transform model)
        {
            List<Component> references = new List<Component> { model.GetComponent<Animation>() };
            foreach (Transform part in model)
            {
                Camera camera = part.GetComponent<Camera>();
                references.Add(camera != null ? (Component)camera : part);
            }
            return references;
        }

        /// <summary>
        /// The weapon switch button swaps the held weapon for the next one of the switchable classes (primary,
        /// secondary) that the player has equipped or picked up, unless a reload holds it.
        /// </summary>
        private void Update()
        {
            if (IsLocalPlayer() && weaponselector.CanSwitch && CnControls.CnInputManager.GetButtonDown(Constants.CnCycleWeaponInputString))
            {
                List<string> owned = new List<string>();
                int number = 0;
                foreach (string name in weapons.Keys)
                {
                    if (GameManager.Instance.switchableWeaponCategories.Contains(WeaponUpgradeDataHolder.Instance.GetCategoryOfWeapon(name))
                        && (name == DataManager.Instance.Gamedata.equipedPrimaryGunName || name == DataManager.Instance.Gamedata.equipedSecondaryGunName || weaponselector.HaveWeapons[number]))
                    {
                        owned.Add(name);
                    }
                    number++;
                }
                int next = (owned.IndexOf(currentWeapon.weaponName) + 1) % owned.Count;
                SwitchWeapon(owned[next]);
            }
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

        /// <summary>A launcher's shot is its fire event with its place and direction next (weaponselector.FireWeapon).</summary>
        public void OnWeaponFire()
        {
            _launcherFired = currentWeapon.fireWithParams != null;
            currentWeapon.FireReceived();
        }

        public void OnWeaponReload()
        {
            currentWeapon.ReloadReceived();
        }

        /// <summary>A throw without its place leaves the copy's hand as the local player's throw does.</summary>
        public void OnThrowGrenade()
        {
            ThrowGrenadeReceived(weaponselector.Thrower.transform.position + transform.forward, currentWeapon.transform.forward);
        }

        /// <summary>The launcher that has just fired fires its projectile from that place; else the grenade is thrown from there.</summary>
        public void OnThrowGrenade(Vector3 origin, Vector3 lookDirection)
        {
            if (_launcherFired)
            {
                _launcherFired = false;
                currentWeapon.FireReceived(origin, Quaternion.LookRotation(lookDirection));
                return;
            }
            ThrowGrenadeReceived(origin, lookDirection);
        }

        /// <summary>The held weapon's throw, whose thrower throws another player's grenade from the place and direction received.</summary>
        private void ThrowGrenadeReceived(Vector3 origin, Vector3 lookDirection)
        {
            weaponselector.Thrower.origin = origin;
            weaponselector.Thrower.lookDirection = lookDirection;
            currentWeapon.ThrowgrenadeReceived();
        }

        /// <summary>
        /// The match screen's C4 button: the first press places a bomb of the player's remote C4 (one used, within the
        /// match's limit that the item perks raise), the next sets it off; the others' copies follow through the relay.
        /// </summary>
        public void UseRemoter()
        {
            if (_placedBomb != null || weaponselector.UseEquipment(RemoteC4Name, MainMenuManager.Instance.remoterUsageLimit))
            {
                SendRemoterFireEvent();
                OnRemoterFire();
            }
        }

        /// <summary>The remote C4: a bomb is placed where the player stands, or the one placed is set off.</summary>
        public void OnRemoterFire()
        {
            if (_placedBomb == null)
            {
                _placedBomb = PoolManager.Pools["Bullet"].Spawn(remoteBomb, transform.position, transform.rotation).GetComponent<remotebomb>();
                _placedBomb.owner = gameObject;
                _placedBomb.sourceWeaponId = weapons[RemoteC4Name].weaponId;
            }
            else
            {
                _placedBomb.detonate();
                _placedBomb = null;
            }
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

        /// <summary>Another player's copy readies its weapons too, so that the weapon it holds and its shots play here.</summary>
        private void Start()
        {
            if (!IsLocalPlayer())
            {
                Initialization();
            }
        }

        private void Awake()
        {
            WeaponManagerMediator.CreateInstance(this);
            foreach (WeaponCommonProperties weapon in GetComponentsInChildren<WeaponCommonProperties>(true))
            {
                weapons[weapon.weaponName] = weapon;
            }
            weaponsThirdPerson = weapons;
        }
    }
}

using Ixnenor.MazeMilitia.Gameplaycode;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using torrelio.ui.mazemilitia;
    using System;
    using Ixnenor;

    public partial class WeaponCommonProperties : MonoBehaviour
    {
        public delegate void WeaponEvents();
        public delegate void AmmoCountUpdated(int currentAmmoCount, int totalAmmo);
        public delegate void AmmoPurchased(int ammoCount = 1);
        public delegate void AnimationTrigger(string trigger);
        public delegate void PlayerAuthorityStatusUpdated(bool isLocalPlayer);  // Whether the weapon belongs to the local player or Other players
        public delegate void DamageUpdate(float damage);

        public byte weaponId;                                 // Weapon id
        public string weaponName;                             // Weapon name which must be same as in weaponupgradedata inspector panel
        public Transform laserDrawer;                         // A linerendere transform which is placed on the gun to show a red line steming from the gun barrel
        public bool isUnlockedInMission;                      // Whether the weapon is obtainable by collecting keys while completing the missions - some weapons which was obtainable by a button on the main menue is changed to missions
        public bool useClipSizeForUpgrade;                    // When upgrading, we put upgrade materials to the clip, thus increase the current ammo amount without increasing the totalammos
		public bool useTotalAmmoFromPermanentStorage;		  // This is set when you want the totalAmmo to be initialized when you pickup a pickup which has current and total as 0 
        public bool usageLimitApplied;                        // From the mission view list, you can take each weapon for the amount you want. Each weapon can have a separate limits. Usage limit is applied if an enemy is controlled by computer and the mission is to defeat all enemy computer agents and the weapon is loaded by the computer.
        public int usageLimit = 2;                       // It is the limit as described above
        public List<CameraMode> supportedCameraModes = new List<CameraMode>{ CameraMode.FPS, CameraMode.ThirdPerson, CameraMode.TopView }; //If you do not need to show the weapon in one of its installed camera mode, please disable that camera node according to its specific camera model games object
        public WeaponType weaponType;                         // Weapon types - primary, secondary
        public float reloadTime = 2f;                         // For weapon animation, the reloadTime gives an animation sync

        public UnityEvent initializationEvent;                // If you want something to be enable in the main thread, you create a unityevent and add the component's functions as described here
        [HideInInspector]
        public UnityEvent preEnableEvent = new UnityEvent();  // I was using this for adding firstpersoncontroller, audiolistener and camera to some FPS weapon insant
        [HideInInspector]
        public UnityEvent preDisableEvent = new UnityEvent(); // Same as above - These are called from the animation script
        
        public AmmoCountUpdated ammoCountUpdated;              // A delegate event for updating all its subscribers' ammocounts
        public WeaponEvents fire;                              // Commonly used events
        public WeaponEvents reload;                            // Commonly used events
        public WeaponEvents throwGrenade;                      // Commonly used events 
        public AnimationTrigger stateChangeTrigger;            // Registered critical events from the animator for server to send state change trigger
        public PlayerAuthorityStatusUpdated playerAuthorityStatusUpdated; // If the weapon belongs to local player or Other player - done after initialization, generally called when it is added in the network
        public DamageUpdate damageUpdate;                      // When weapon upgrade happens, this delegate is called
        public Action<int> clipSizeUpdated;                    // When weapon upgrade happens, this event is triggered, which updates each subscriber's clip size
        public AmmoPurchased ammoPurchased;                    // When an ammo is purchased, this event is fired, which updates each subscriber's total ammo
        public Action<bool> weaponTriggeredIntoWall;           // This is called when weapon hits a wall - usefull for having a weapon position modifications on wall hit by a script like StickyWeapon in FPS weapons
        public Action<List<Component>> setReferences;          // This event triggers a scripts to subscribe to call themselves to update some specific things - e.g. fpscontroller class in fps weapons - WeaponCamera - setrefernces gets all of the required transforms according to their category

        /// <summary>
        /// -1 means not set yet. SetAmmoCount only fills a count that is still -1.
        /// </summary>
        private int _currentAmmo = -1;                          // Current magginzed ammos in the gun
        private int _totalAmmo = -1;                            // Number of ammos which will go to the gun according to the gun's clip size
        /// <summary>
        /// Stays -1 until a valid level is loaded. Falling back to the defaults does not change it.
        /// </summary>
        private int _upgradeLevel = -1;
        [SerializeField]
        private float _damage;                                // [Inspector Serialize] Damage the weapon creates on hit
        [SerializeField]
        private int _clipSize;                                // [Inspector Serialize] Clip size for each weapon
        
        private bool _playerViewChanged;                      // Whether the player has gone to first-person, thirdperson or top-down camera mode

        private IWeaponFunctions _weaponFunctions;                              // Each weapon has its individual fire, reload and other functinalities associated - this field ccan be used to call these functionalities

        private int _killsCount;

        public int CurrentAmmo
        {
            get { return _currentAmmo; }
            set { _currentAmmo = value; }
        }

        public int TotalAmmo
        {
            get { return _totalAmmo; }
            set { _totalAmmo = value; }
        }

        public float Damage
        {
            get { return _damage; }
            set { _damage = value; }
        }

        public int ClipSize
        {
            get { return _clipSize; }
            set { _clipSize = value; }
        }

        public int UpgradeLevel
        {
            get { return _upgradeLevel; }
            set { _upgradeLevel = value; }
        }

        /// <summary>
        /// Every On* helper checks for subscribers first, because invoking a null delegate throws.
        /// </summary>
        public void OnPreEnableEvent()
        {
            if (preEnableEvent != null)
            {
                preEnableEvent.Invoke();
            }
        }

        public void OnPreDisableEvent()
        {
            if (preDisableEvent != null)
            {
                preDisableEvent.Invoke();
            }
        }

        public void OnAmmoPurchased(int count = 1)
        {
            if (ammoPurchased != null)
            {
                ammoPurchased.Invoke( count );
            }
        }

        public void OnAmmoCountUpdated(int currentAmmoCount, int totalAmmo)
        {
            if (ammoCountUpdated != null)
            {
                ammoCountUpdated.Invoke( currentAmmoCount, totalAmmo );
            }
        }

        public void OnFire()
        {
            if (fire != null)
            {
                fire.Invoke();
            }
        }

        public void OnReload()
        {
            if (reload != null)
            {
                reload.Invoke();
            }
        }

        public void OnThrowGrenade()
        {
            if (throwGrenade != null)
            {
                throwGrenade.Invoke();
            }
        }

        public void OnFireWithParams(Vector3 position, Quaternion rotation)
        {
            if (fireWithParams != null)
            {
                fireWithParams.Invoke( position, rotation );
            }
        }

        public void OnAnimationTrigger(string trigger)
        {
            if (stateChangeTrigger != null)
            {
                stateChangeTrigger.Invoke( trigger );
            }
        }

        public void OnPlayerAuthorityStatusUpdated(bool isLocalPlayer)
        {
            if (playerAuthorityStatusUpdated != null)
            {
                playerAuthorityStatusUpdated.Invoke( isLocalPlayer );
            }
        }

        public void OnDamageUpdate(float damage)
        {
            if (damageUpdate != null)
            {
                damageUpdate.Invoke( damage );
            }
        }

        public void OnClipSizeUpdated(int clipSize)
        {
            if (clipSizeUpdated != null)
            {
                clipSizeUpdated.Invoke( clipSize );
            }
        }

        public void OnWeaponTriggeredIntoWall(bool triggered)
        {
            if (weaponTriggeredIntoWall != null)
            {
                weaponTriggeredIntoWall.Invoke( triggered );
            }
        }

        public void OnSetReferences(List<Component> references)
        {
            if (setReferences != null)
            {
                setReferences.Invoke( references );
            }
        }

        /// <summary>
        /// The input handlers only raise flags on the registered weapon functions. Before
        /// registration or after unregistration they do nothing.
        /// </summary>
        public void OnFireInputTriggered()
        {
            if (_weaponFunctions != null)
            {
                _weaponFunctions.FireInput = true;
            }
        }

        public void OnReloadInputTriggered()
        {
            if (_weaponFunctions != null)
            {
                _weaponFunctions.ReloadInput = true;
            }
        }

        public void OnThrowGrenadeInputTriggered()
        {
            if (_weaponFunctions != null)
            {
                _weaponFunctions.ThrowGrenadeInput = true;
            }
        }

        public void OnAimInputTriggered()
        {
            if (_weaponFunctions != null)
            {
                _weaponFunctions.AimInput = true;
            }
        }

        public void CallDoNormal()
        {
            if (_weaponFunctions != null)
            {
                _weaponFunctions.doNormal();
            }
        }

        public void CallDoRetract()
        {
            if (_weaponFunctions != null)
            {
                _weaponFunctions.doRetract();
            }
        }

        /// <summary>
        /// Every weapon becomes the target of the input flags and of CallDoNormal and
        /// CallDoRetract. FPS weapons don't get fire, reload or grenade events wired here. The ammo
        /// handler is added in InitializeWeapon, not here. Registering the same weapon twice adds
        /// its handlers twice.
        /// </summary>
        public void RegisterWeaponFunctions(IWeaponFunctions weaponFunctions, bool isFPS = false)
        {
            _weaponFunctions = weaponFunctions;
            if (isFPS)
            {
                return;
            }
            RegisterFireMethod( weaponFunctions, true );
            RegisterCommonMethods( weaponFunctions, true );
        }

        /// <summary>
        /// The overload is chosen by the argument's compile-time type. A weapon passed as
        /// IWeaponFunctionsExtended is wired to fireWithParams; one passed as IWeaponFunctions is
        /// wired to the plain fire event.
        /// </summary>
        public void RegisterWeaponFunctions(IWeaponFunctionsExtended weaponFunctions, bool isFPS = false)
        {
            _weaponFunctions = weaponFunctions;
            if (isFPS)
            {
                return;
            }
            RegisterFireMethod( weaponFunctions, true );
            RegisterCommonMethods( weaponFunctions, true );
        }

        /// <summary>
        /// Clears the registered weapon even if a different one is passed. The ammo handler is
        /// removed for FPS weapons too. For other weapons, the authority, damage, clip size and
        /// reference handlers added by InitializeWeapon are also removed, and registering again
        /// does not add them back.
        /// </summary>
        public void UnregisterWeaponFunctions(IWeaponFunctions weaponFunctions, bool isFPS = false)
        {
            _weaponFunctions = null;
            RegisterAmmoCountUpdate( weaponFunctions, false );
            if (isFPS)
            {
                return;
            }
            RegisterFireMethod( weaponFunctions, false );
            RegisterCommonMethods( weaponFunctions, false );
        }

        public void UnregisterWeaponFunctions(IWeaponFunctionsExtended weaponFunctions, bool isFPS = false)
        {
            _weaponFunctions = null;
            RegisterAmmoCountUpdate( weaponFunctions, false );
            if (isFPS)
            {
                return;
            }
            RegisterFireMethod( weaponFunctions, false );
            RegisterCommonMethods( weaponFunctions, false );
        }

        /// <summary>
        /// The first value wins, so a count already set is left untouched. There is no clip split
        /// and no event.
        /// </summary>
        public void SetAmmoCount(int currentAmmoCount, int totalAmmoCount)
        {
            if (_currentAmmo.Equals( -1 ))
            {
                _currentAmmo = currentAmmoCount;
            }
            if (_totalAmmo.Equals( -1 ))
            {
                _totalAmmo = totalAmmoCount;
            }
        }

        /// <summary>
        /// Raw overwrite with no clip split and no event. The two single-count setters below behave
        /// the same way.
        /// </summary>
        public void UpdateAmmoCount(int currentAmmoCount, int totalAmmoCount)
        {
            _totalAmmo = totalAmmoCount;
            _currentAmmo = currentAmmoCount;
        }

        /// <summary>
        /// The received clip ammo is poured back into the total and the clip refilled before
        /// subscribers are told. Example: clip size 30 with 10 and 50 received gives 30 in the clip
        /// and 30 in reserve.
        /// </summary>
        public void UpdateAmmoCountFromRemote(int currentAmmoCount, int totalAmmoCount)
        {
            _totalAmmo = totalAmmoCount;
            _currentAmmo = currentAmmoCount;
            SetAmmoCountCorrectlyFromSecondTime();
            OnAmmoCountUpdated( _currentAmmo, _totalAmmo );
        }

        public void UpdateCurrentAmmoCount(int currentAmmoCount)
        {
            _currentAmmo = currentAmmoCount;
        }

        public void UpdateTotalAmmoCount(int totalAmmoCount)
        {
            _totalAmmo = totalAmmoCount;
        }

        public void FireReceived()
        {
            OnFire();
        }

        public void FireReceived(Vector3 position, Quaternion rotation)
        {
            OnFireWithParams( position, rotation );
        }

        public void ReloadReceived()
        {
            OnReload();
        }

        public void ThrowgrenadeReceived()
        {
            OnThrowGrenade();
        }

        public void StateChangeTriggerReceived(string trigger)
        {
            OnAnimationTrigger( trigger );
        }

        public void LoadWeaponUpgradeData(int upgradeLevel = -1)
        {
            WeaponUpgradeData wud = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf( weaponName );
            LoadWeaponUpgradeParams( wud, upgradeLevel );
        }

        public void LoadWeaponUpgradeParams(WeaponUpgradeData wud, int upgradeLevel = -1)
        {
            // Null data leaves every value unchanged.
            if (wud != null)
            {
                WeaponUpgradeParameters weaponUpgradeParameters;
                // Negative, missing or out-of-range levels use the default parameters. Example:
                // with three levels, 0 to 2 are used as they are and 3 falls back to the defaults.
                if(upgradeLevel < 0 || wud.weaponUpgradeParameters.Count == 0 || (wud.weaponUpgradeParameters.Count) - 1 < upgradeLevel)
                {
                    // get the defaults
                    weaponUpgradeParameters = wud.defaultParameters;
                }
                else
                {
                    // get the current level
                    weaponUpgradeParameters = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(weaponName).weaponUpgradeParameters[upgradeLevel];
                    UpgradeLevel = upgradeLevel;
                }
                
                UpdateWeaponUpgradeData( weaponUpgradeParameters );
            }
        }

        /// <summary>
        /// Clip size is updated first because the clip split below reads ClipSize. The total is
        /// replaced by the level's default ammo, and the old clip contents are dropped. Example:
        /// default ammo 90 with clip size 30 gives 30 in the clip and 60 in reserve.
        /// </summary>
        private void UpdateWeaponUpgradeData(WeaponUpgradeParameters wup)
        {
            UpdateDamage( wup.damage );
            UpdateClipSize( wup.clipsize );
            _totalAmmo = wup.ammoParameters.defaultAmmo;
            SetAmmoCountCorrectly();
            OnAmmoCountUpdated( _currentAmmo, _totalAmmo );
        }

        /// <summary>
        /// Load data from WeaponUpgradedata - Various general as well as upgrades values
        /// </summary>
        public void LoadWeaponData()
        {
            // Replaces the inspector weaponId with the data entry's id. A saved level for
            // weaponName is used when one exists; otherwise the defaults are used.
            WeaponUpgradeData wud = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf( weaponName );
            weaponId = wud.weaponId;
            if ((DataManager.Instance.Gamedata.upgradeLevel.Contains( weaponName )))
            {
                LoadWeaponUpgradeParams( wud, DataManager.Instance.Gamedata.upgradeLevel[weaponName] );
            }
            else
            {
                LoadWeaponUpgradeParams( wud );
            }

        }

        public float GetDefaultDamage()
        {
            return WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf( weaponName ).defaultParameters.damage;
        }

        /// <summary>
        /// Adds one kill under weaponName in the saved game data.
        /// </summary>
        public void UpdateKillCounter()
        {
            DataManager.Instance.Gamedata.AddKillCount( weaponName, 1 );
        }

        public void InitializeWeapon()
        {
            // Runs the inspector event before anything else. The weapon is then detached from its
            // parent and keeps its world position.
            if (initializationEvent != null)
            {
                initializationEvent.Invoke();
            }
            transform.SetParent( null );
            gameObject.name = weaponName;
            if (laserDrawer != null)
            {
                laserDrawer.gameObject.SetActive( true );
            }
            // Only the first IWeaponFunctions component found is wired. Handlers are added on
            // every call, so a second call doubles them.
            var weaponFunctions = InterfaceHelper.GetInterfaceComponents<IWeaponFunctions>( this );
            if (weaponFunctions != null && weaponFunctions.Count > 0)
            {
                weaponFunctions[0].InitializePlayerAuthority();
                playerAuthorityStatusUpdated += weaponFunctions[0].SetPlayerAuthorityStatus;
                damageUpdate += weaponFunctions[0].UpdateDamage;
                clipSizeUpdated += weaponFunctions[0].UpdateClipSize;
                setReferences += weaponFunctions[0].SetReferences;
                RegisterAmmoCountUpdate( weaponFunctions[0] );
            }
            // Loaded last so the first damage, clip size and ammo broadcasts reach the handlers
            // subscribed just above.
            LoadWeaponData();
        }

        public void SetPlayerAuthorityStatus(bool isLocalPlayer)
        {
            OnPlayerAuthorityStatusUpdated( isLocalPlayer );
        }

        public bool GetPlayerAuthorityStatus()
        {
            // With no registered weapon, this reports no authority.
            if (_weaponFunctions != null)
                return _weaponFunctions.HasAuthorityToUse;
            return false;
        }

        public void UpdateDamage(float damage)
        {
            Damage = damage;
            OnDamageUpdate( _damage );
        }

        public void UpdateClipSize(int clipSizeReceived)
        {
            ClipSize = clipSizeReceived;
            OnClipSizeUpdated( ClipSize );
        }

        /// <summary>
        /// Example: clip size 30, clip 10, reserve 20 and a purchase of 30. The reserve becomes 50,
        /// plus 10 poured back makes 60, then the clip holds 30 and the reserve 30.
        /// </summary>
        public void AddPurchasedAmmunition(int count)
        {
            _totalAmmo += count;
            SetAmmoCountCorrectlyFromSecondTime();
            OnAmmoCountUpdated( _currentAmmo, _totalAmmo );
        }

        /// <summary>
        /// Called when weapon is picked up by others
        /// </summary>
        public void ThisWeaponPickedUpByOther()
        {
        }

        /// <summary>
        /// Called while picking up a weapon - called from the pickup manager 
        /// </summary>
        /// <param name="currentAmmo"></param>
        /// <param name="totalAmmo"></param>
        public void YouPickedUpThisWeapon(int currentAmmo, int totalAmmo)
        {
            // A pickup with zero in both counts reloads the weapon's data, including any saved
            // upgrade level. Otherwise the pickup's counts are merged like a remote update.
            if (currentAmmo == 0 && totalAmmo == 0)
            {
                LoadWeaponData();
            }
            else
            {
                _totalAmmo = totalAmmo;
                _currentAmmo = currentAmmo;
                SetAmmoCountCorrectlyFromSecondTime();
                OnAmmoCountUpdated( _currentAmmo, _totalAmmo );
            }
        }

        public void SetReferencesInWeapon(List<Component> references)
        {
            OnSetReferences( references );
        }

        /// <summary>
        /// Used to set the ammo count correctly while weapon is picked up second time
        /// </summary>
        private void SetAmmoCountCorrectlyFromSecondTime()
        {
            if (_currentAmmo > 0)
            {
                _totalAmmo += _currentAmmo;
            }
            SetAmmoCountCorrectly();
        }

        /// <summary>
        /// Used to set the ammo count correctly
        /// </summary>
        private void SetAmmoCountCorrectly()
        {
            if (_totalAmmo > ClipSize)
            {
                _currentAmmo = ClipSize;
                _totalAmmo -= ClipSize;
            }
            else
            {
                if (_totalAmmo >= 0)
                {
                    _currentAmmo = _totalAmmo;
                    _totalAmmo = 0;
                }
                else
                {
                    _currentAmmo = 0;
                    _totalAmmo = 0;
                }
            }
        }

        private void RegisterAmmoCountUpdate(IWeaponFunctions weaponFunctions, bool register = true)
        {
            if (register)
            {
                ammoCountUpdated += weaponFunctions.UpdateAmmoCount;
            }
            else
            {
                if (ammoCountUpdated != null)
                {
                    ammoCountUpdated -= weaponFunctions.UpdateAmmoCount;
                }
            }
        }

        private void RegisterCommonMethods(IWeaponFunctions weaponFunctions, bool register = true)
        {
            if(register)
            {
                reload += weaponFunctions.reload;
                throwGrenade += weaponFunctions.ThrowGrenade;
            }
            else
            {
                if (reload != null)
                {
                    reload -= weaponFunctions.reload;
                }
                if (throwGrenade != null)
                {
                    throwGrenade -= weaponFunctions.ThrowGrenade;
                }
                if(playerAuthorityStatusUpdated != null)
                {
                    playerAuthorityStatusUpdated -= weaponFunctions.SetPlayerAuthorityStatus;
                }
                if (damageUpdate != null)
                {
                    damageUpdate -= weaponFunctions.UpdateDamage;
                }
                if (clipSizeUpdated != null)
                {
                    clipSizeUpdated -= weaponFunctions.UpdateClipSize;
                }
                if (setReferences != null)
                {
                    setReferences -= weaponFunctions.SetReferences;
                }
            }
        }

        private void RegisterFireMethod(IWeaponFunctionsExtended weaponFunctions, bool register = true)
        {
            if (register)
            {
                fireWithParams += weaponFunctions.fire;
            }
            else
            {
                if (fireWithParams != null)
                {
                    fireWithParams -= weaponFunctions.fire;
                }
            }
        }

        private void RegisterFireMethod(IWeaponFunctions weaponFunctions, bool register = true)
        {
            if (register)
            {
                fire += weaponFunctions.fire;
            }
            else
            {
                if (fire != null)
                {
                    fire -= weaponFunctions.fire;
                }
            }
        }

        private void UpdateAmmoCountInWeaponScripts()
        {
            OnAmmoCountUpdated( _currentAmmo, _totalAmmo );
        }

        void OnEnable()
        {
            // Rebroadcasts on every enable so scripts show the current counts. Before any load,
            // both counts are sent as -1.
            UpdateAmmoCountInWeaponScripts();
        }

        /// <summary>
        /// Makes the wall event fire once on entering and once on leaving, instead of on every
        /// physics step where OnTriggerStay runs. Leaving any wall clears the flag, so with two
        /// overlapping walls the next stay on the other wall sends true again.
        /// </summary>
        private bool isWeaponIntoWall;
        
        void OnTriggerStay(Collider other)
        {
            if(!isWeaponIntoWall)
            if (other.CompareTag("Wall"))
            {
                OnWeaponTriggeredIntoWall(true);
                isWeaponIntoWall = true;
            }

        }
        void OnTriggerExit(Collider other)
        {
            if (isWeaponIntoWall)
                if (other.CompareTag("Wall"))
            {
                OnWeaponTriggeredIntoWall(false);
                isWeaponIntoWall = false;
            }
        }
    }
}

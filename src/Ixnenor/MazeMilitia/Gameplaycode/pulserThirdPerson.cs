/*
 * Runs a third-person projectile weapon for the player who holds authority over it. Update reads
 * one-frame input flags, starts reloads and grenade throws, and calls fire(), which spawns a
 * pooled projectile and counts the clip down. reload() starts the setreload coroutine, which moves
 * rounds from the reserve into the clip halfway through the reload clip's length. Both fire() and
 * reload() do nothing while Animator layer 1 is in the trooper fire or reload state, so that
 * animation paces shots. Ammo, damage and clip size are mirrored to WeaponCommonProperties and the
 * inventory. Start uses the legacy Animation directly, so SetReferences has to supply it first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class pulserThirdPerson : MonobehaviorBase, IWeaponFunctionsExtended
    {
        public float speed = 1f;
        public string fireSound;
        public string readySound;
        public string reloadSound;
        public Transform projectile;
        public Transform projectilePos;
        public float smoothdamping = 2f;
        public float recoil = 5;
        public AnimationClip fireAnim;
        public float fireAnimSpeed = 1.1f;
        public AnimationClip reloadAnim;
        public AnimationClip readyAnim;
        public AnimationClip hideAnim;
        /// <summary>
        /// Reserve rounds outside the clip; currentammo holds the rounds in the clip, up to
        /// clipSize.
        /// </summary>
        public int ammo = 200;
        public int currentammo = 20;
        public int clipSize = 20;
        public Transform muzzle;
        public Camera weaponcamera;
        public Transform recoilCamera;
        public float runXrotation = 20;
        public float runYrotation = 0;
        private bool canaim = true;
        private bool canfire = true;
        private bool canreload = true;
        /// <summary>
        /// While true, Update blocks firing and aiming; it is set for the half-second grenade
        /// throw.
        /// </summary>
        private bool retract;
        /// <summary>
        /// True for the whole setreload coroutine; it blocks firing in Update and stops a second
        /// reload from starting.
        /// </summary>
        private bool isreloading;
        public throwgrenade grenadethrower;
        public float damage;
        public AimHelper aimHelper;
        public playercontroller playercontrol;
        public weaponselector inventory;
        private Animation myanimation;
        public ThirdPersonAnimationController thirdPersonAnimationController;
        /// <summary>
        /// Full-path hashes of the ChestLayer fire and reload states, compared against Animator
        /// layer 1 in fire() and reload().
        /// </summary>
        private int trooperFireHash = Animator.StringToHash("ChestLayer.trooperFire");
        private int trooperReloadHash = Animator.StringToHash("ChestLayer.trooperReload");
        public float fireAnimationStateSpeed = 1;
        public float reloadAnimationStateSpeed = 1;
        /// <summary>
        /// Subtracted from the legacy clip speed when it is passed to the Animator, e.g. 1 * 1.1 -
        /// 0.1 = 1.0 for firing.
        /// </summary>
        public float thirdPersonAnimationSpeedCompensator = 0.1f;
        private AnimatorStateInfo _currentAnimtionStateInfo;
        public Transform gunClipTransform;
        public Transform defaultGunClipTransform;
        public float gunClipPositionSetTimeAfterReload;
        public float gunClipPositionResetTimeAfterReload;
        WeaponCommonProperties weaponProperties;

        bool usageLimitApplied;
        public int usageLimit;
        public int usageCount;
        private bool useWeapon = true;

        /// <summary>
        /// Input latches set by a caller; Update clears all four after acting on them, so each must
        /// be set again for every frame it should apply.
        /// </summary>
        public bool FireInput
        {
            get;
            set;
        }

        public bool ReloadInput
        {
            get;
            set;
        }

        public bool ThrowGrenadeInput
        {
            get;
            set;
        }

        public bool AimInput
        {
            get;
            set;
        }

        /// <summary>
        /// Raised by fire() once per shot, right after the inventory is told of the shot.
        /// </summary>
        public System.Action fireEvent;
        void OnFire()
        {
            if (fireEvent != null)
            {
                fireEvent();
            }
        }
        /// <summary>
        /// Pushes the inspector ammo and damage into WeaponCommonProperties and registers this
        /// object with it; all four pose vectors start equal to the current local position.
        /// </summary>
        void Awake()
        {
            weaponProperties = GetComponent<WeaponCommonProperties>();
            weaponProperties.SetAmmoCount(currentammo, ammo);
            weaponProperties.Damage = damage;
            weaponProperties.RegisterWeaponFunctions(this);

            //initialize stuffs here
            normalposition = myTransform.localPosition;
            aimposition = normalposition;
            retractPos = normalposition;
            runposition = normalposition;
        }
        
        void OnDestroy()
        {
            if (GetComponent<WeaponCommonProperties>() != null)
            {
                GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
            }
        }

        /// <summary>
        /// Overwrites the clip and reserve counts with externally supplied values.
        /// </summary>
        public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
        {
            currentammo = currentAmmo;
            ammo = totalAmmo;
        }

        void SetRuntimeAnimatorController()
        {
            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetDefaultRuntimeAnimatorController();
            }
        }

        /// <summary>
        /// Restores the default Animator controller and the default clip object. If the legacy
        /// Animation is set, it jumps the fire clip to its end and samples it, so the weapon shows
        /// that final pose.
        /// </summary>
        void OnEnable()
        {
            SetRuntimeAnimatorController();
            defaultGunClipTransform.gameObject.SetActive(true);
            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
            }
            if (myanimation != null)
            {
                myanimation.Play(fireAnim.name);
                myanimation[fireAnim.name].normalizedTime = 1f;
                myanimation.Sample();
            }
        }

        /// <summary>
        /// Resets both Animator speed parameters to 1 so they do not keep this weapon's scaled
        /// values.
        /// </summary>
        void OnDisable()
        {
            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
            }
            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, 1);
                thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, 1);
            }
        }

        /// <summary>
        /// Captures the clip's starting local position, which ResetGunClipPosition restores, then
        /// stops any animation and runs onstart.
        /// </summary>
        void Start()
        {
            if (gunClipTransform != null)
            {
                gunclipStartingLocalPosition = gunClipTransform.localPosition;
            }
            startingLocalRotation = myTransform.localEulerAngles; // these are the initial values of the gun and the clip transform.
            myanimation.Stop();
            onstart();
        }

		private void Update()
        {
            // A copy without authority does nothing here; it fires only through direct calls to
            // fire.
            if (!HasAuthorityToUse) {
                return;
            }

            // A manual reload happens only when the clip is not full and reserve rounds remain.
            if (ReloadInput && currentammo != clipSize && ammo > 0) {
                reload ();
            }

            // Grenades need stock and a one-second gap since inventory.lastGrenade; the time is
            // stamped before the throw.
            if (ThrowGrenadeInput && inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1) {
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                ThrowGrenade ();
            }

            // retract clears both canfire and canaim, but only canfire is restored here; canaim is
            // set again by setThrowGrenade, setreload or onstart.
            if (retract) {
                canfire = false;
                canaim = false;
            } else {
                canfire = true;
			}

            // An empty clip with no reserve disables fire and reload and plays a dry-fire sound on
            // trigger. With reserve left it reloads automatically, e.g. currentammo 0 and ammo 40
            // starts a reload.
            if (currentammo == 0 || currentammo <= 0) {
                if (ammo <= 0) {
                    canfire = false;
                    canreload = false;

                    if (FireInput) {
                        AudioManager.Instance.PlaySFX ("dryfire", myTransform);
                    }
                } else {
                    canreload = true;
                    reload ();
                }
            }

            // Firing needs no reload in progress; otherwise the aim display is hidden.
            if (!isreloading && canfire) {
                if (FireInput) {
                    useWeapon = true;
                    if (useWeapon) {
                        fire();
                    }
                }
            } else {
                inventory.ShowAim(false);
            }

            FireInput = false;
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;
        }

		/// <summary>
		/// Calls aimHelper.MaroVaroAvyo(false) when an aim helper exists; it changes no firing
		/// flags.
		/// </summary>
		public void doRetract(){

			if( aimHelper){
				aimHelper.MaroVaroAvyo(false);
			}
		}
        /// <summary>
        /// Shared by Start and doNormal. It syncs the reserve to the inventory, hides the aim and
        /// stops animation, then either calls reload() if isreloading is set, or plays the ready
        /// sound and re-enables aiming and firing.
        /// </summary>
        void onstart()
        {
            inventory.InitCurrentWeaponAmmo(ammo);
            inventory.ShowAim(false);
            myanimation.Stop();
            if (isreloading)
            {
                reload();
            }
            else
            {
                AudioManager.Instance.PlaySFX(readySound, myTransform);
                canaim = true;
                canfire = true;
            }
        }
        /// <summary>
        /// Fires the weapon
        /// </summary>
        public void fire()
        {
            // The Animator gate makes a new shot wait until layer 1 leaves the trooper fire and
            // reload states, so the fire animation sets the fire rate. Without authority, both the
            // gate and the empty-clip check are skipped.
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if ((_currentAnimtionStateInfo.fullPathHash != trooperFireHash && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash) || !HasAuthorityToUse)
            {
                if (currentammo <= 0 && HasAuthorityToUse)
                {
                    reload();
                    return;
                }

                float sh = Random.Range(-0.05f, -0.01f);

				inventory.FireWeapon(projectilePos.position, projectilePos.rotation);
                OnFire();

                flashthemuzzleMethod();
				// Takes a projectile from the "Bullet" pool and tags it with the root owner, the
				// weapon id and the damage from WeaponCommonProperties.
				var bullet = PoolManager.Pools ["Bullet"].Spawn (projectile, projectilePos.transform.position, projectilePos.transform.rotation).GetComponent<rocket>();
                bullet.owner = myTransform.root.gameObject;
                bullet.sourceWeaponId = weaponProperties.weaponId;
                bullet.damage = weaponProperties.Damage;


                AudioManager.Instance.PlaySFX(fireSound, myTransform);
				AudioManager.Instance.PlaySFX("slugImpact", myTransform);
                // The legacy clip speed is the product of both speed fields, e.g. 1 * 1.1 = 1.1.
                myanimation[fireAnim.name].speed = fireAnimationStateSpeed * fireAnimSpeed;
                myanimation.Play(fireAnim.name);

                if (thirdPersonAnimationController != null)
                {
                    thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, fireAnimationStateSpeed * fireAnimSpeed -  thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger("Fire");
                }

                currentammo -= 1;
                inventory.CurrentAmmo = currentammo;
            }

        }
        /// <summary>
        /// Reload the weapon
        /// </summary>
        public void reload()
        {
            // Uses the same Animator gate as fire(); canreload and isreloading then stop a second
            // reload while one runs. The coroutine length is the legacy reload clip's length, and
            // the coroutine stops if the GameObject is destroyed.
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if ((_currentAnimtionStateInfo.fullPathHash != trooperFireHash && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash) || !HasAuthorityToUse)
            {
                if (canreload && !isreloading)
                {
                    inventory.ReloadWeapon();
                    Timing.RunCoroutine(setreload(myanimation[reloadAnim.name].length).CancelWithDestroy(gameObject));
                    AudioManager.Instance.PlaySFX(reloadSound, myTransform);
                    myanimation[reloadAnim.name].speed = reloadAnimationStateSpeed;
                    myanimation.Play(reloadAnim.name);

                    if (thirdPersonAnimationController != null)
                    {
                        thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, reloadAnimationStateSpeed -  thirdPersonAnimationSpeedCompensator);
                        thirdPersonAnimationController.SetTrigger("Reload");
                        // The clip-position callbacks are scheduled only when a third-person
                        // controller exists; both times are seconds after the reload starts.
                        Invoke("SetGunClipPosition", gunClipPositionSetTimeAfterReload);
                        Invoke("ResetGunClipPosition", gunClipPositionResetTimeAfterReload);
                    }
                }
            }    
        }

        /// <summary>
        /// Moves the clip to its reload position; invoked gunClipPositionSetTimeAfterReload seconds
        /// after a reload starts.
        /// </summary>
        void SetGunClipPosition()
        {
            if (gunClipTransform != null)
            {
                gunClipTransform.localPosition = reloadLocalPositionOfGunClip;
            }
        }

        void ResetGunClipPosition()
        {
            if (gunClipTransform != null)
            {
                gunClipTransform.localPosition = gunclipStartingLocalPosition;
            }
        }

        /// <summary>
        /// Calls aimHelper.MaroVaroAvyo(true) when an aim helper exists, then reruns onstart, which
        /// can call reload().
        /// </summary>
        public void doNormal()
        {
			//this is done when you are normal , the rotation rate
			if(aimHelper){
				aimHelper.MaroVaroAvyo(true);
			}

        onstart();
    }

        /// <summary>
        /// Locks climbing and weapon switching, swaps the default clip object for the moving one,
        /// and transfers rounds halfway through. With a 2 s clip, rounds move at 1 s and the locks
        /// clear at 2 s.
        /// </summary>
        IEnumerator<float> setreload(float waitTime)
        {
            playercontrol.canclimb = false;
            inventory.CanSwitch = false;
            int oldammo = currentammo;
            isreloading = true;
            gunClipTransform.gameObject.SetActive(true);
            defaultGunClipTransform.gameObject.SetActive(false);
            canaim = false;
            yield return Timing.WaitForSeconds(waitTime * 0.5f);
            // Clamping with a minimum equal to the value gives the lesser of need and reserve:
            // clipSize 20, oldammo 5 and ammo 8 give 8, leaving 13 in the clip and 0 in reserve.
            int addition = Mathf.Clamp(clipSize - oldammo, clipSize - oldammo, ammo);
            currentammo += addition;
            inventory.CurrentAmmo = currentammo;
            ammo -= addition;
            inventory.UpdateCurrentWeaponAmmo(ammo);
            yield return Timing.WaitForSeconds(waitTime * 0.5f);
            gunClipTransform.gameObject.SetActive(false);
            defaultGunClipTransform.gameObject.SetActive(true);
            isreloading = false;
            canaim = true;
            inventory.CanSwitch = true;
            playercontrol.canclimb = true;
        }

		/// <summary>
		/// Shows the muzzle flash at a random roll for 0.05 s, then hides it.
		/// </summary>
		IEnumerator<float> flashthemuzzle()
        {
	        _tempMuzzleRotation.z = Random.Range(0, 360);
	        muzzle.transform.localEulerAngles = _tempMuzzleRotation;
			muzzle.gameObject.SetActive (true);
			yield return Timing.WaitForSeconds (0.05f);
			muzzle.gameObject.SetActive (false);
		}

		/// <summary>
		/// Shows the muzzle flash at a random roll around z; unlike flashthemuzzle, it leaves the
		/// flash active.
		/// </summary>
		void flashthemuzzleMethod()
		{
			_tempMuzzleRotation.z = Random.Range(0, 360);
			muzzle.transform.localEulerAngles = _tempMuzzleRotation;
			muzzle.gameObject.SetActive (true);
		}

		/// <summary>
		/// Holds retract for 0.5 s, so Update blocks firing and aiming while the grenade thrower
		/// object is active, then restores aiming.
		/// </summary>
		private IEnumerator<float> setThrowGrenade() {
			retract = true;
			grenadethrower.gameObject.SetActive (true);

            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetTrigger("GT");
            }

			grenadethrower.throwstuff();
			yield return Timing.WaitForSeconds (0.5f);
			retract = false;
			canaim = true;
			grenadethrower.gameObject.SetActive (false);
		}

        /// <summary>
        /// Replaces the reserve with the inventory's count and pushes it back through
        /// UpdateCurrentWeaponAmmo.
        /// </summary>
        void pickAmmo(int inventoryAmmo)
        {
            ammo = inventoryAmmo;
            inventory.UpdateCurrentWeaponAmmo(ammo);
        }


        /// <summary>
        /// Moves the spawn point to the given pose before firing, so a caller can fire from a
        /// supplied position and rotation.
        /// </summary>
        public void fire(Vector3 position, Quaternion rotation)
        {

            projectilePos.position = position;
            projectilePos.rotation = rotation;

            fire();
        }

        private Vector3 _tempMuzzleRotation = Constants.vector3Zero;

        /// <summary>
        /// Tells the inventory of the throw, then runs the throw coroutine, which is cancelled if
        /// this GameObject is destroyed.
        /// </summary>
        public void ThrowGrenade()
        {

            inventory.ThrowGrenade();

            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
        }

        #region MMOUniversalImplementation

        /// <summary>
        /// When false, Update returns at once, and fire() and reload() skip their Animator gate.
        /// </summary>
        public bool HasAuthorityToUse
        {
            get;
            set;
        }

        /// <summary>
        /// Only the local player's copy gets authority.
        /// </summary>
        public void SetPlayerAuthorityStatus(bool isLocal)
        {
            HasAuthorityToUse = isLocal;
        }

        public void InitializePlayerAuthority()
        {
            HasAuthorityToUse = true;
        }

        public void UpdateDamage(float damageReceived)
        {
            damage = damageReceived;
        }

        public void UpdateClipSize(int clipSizeReceived)
        {
            clipSize = clipSizeReceived;
        }

        /// <summary>
        /// The usage count is reset on respawn only when a usage limit applies.
        /// </summary>
        public void OnPlayerRespawned()
        {
            if (usageLimitApplied)
            {
                usageCount = 0;
            }
        }

        /// <summary>
        /// Expects index 0 to be the Animation and index 1 the default clip Transform. The last
        /// element is re-parented under gunClipTransform at zero local position and identity
        /// rotation. A wrong type throws on the cast, and fewer than two elements throws on
        /// indexing.
        /// </summary>
        public void SetReferences(System.Collections.Generic.List<Component> references)
        {
            myanimation = (Animation)references[0];
            defaultGunClipTransform = (Transform)references[1];
            var gunClipObj = references[references.Count - 1].gameObject;
            gunClipObj.transform.SetParent(gunClipTransform, false);
            gunClipObj.transform.localPosition = Constants.vector3Zero;
            gunClipObj.transform.localRotation = Constants.quaternionIdentity;
        }

        #endregion
    }
}

/*
 * Runs a pump shotgun held by a character seen in third person. Each frame, Update reads four
 * one-shot input flags that other code sets, and turns them into reload, grenade, aim-spread and
 * fire actions. Firing and reloading run as Timing coroutines. These play legacy Animation clips
 * on the weapon, send matching triggers to the third-person animator, and keep ammo counts in step
 * with the inventory. Fire and reload also wait until animator layer 1 is in the trooperAim state,
 * unless the weapon lacks authority. OnEnable swaps in the shotgun animator controller and
 * OnDisable restores the earlier one.
 */
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class shotgunThirdPerson : MonobehaviorBase, IWeaponFunctions
    {
        public float speed = 1;

        /// <summary>
        /// Keys passed to AudioManager.PlaySFX: fireSound each shot, pumpSound after a pump,
        /// readySound in onstart, reloadonceSound per loaded shell, reloadlastSound when loading
        /// ends.
        /// </summary>
        public string fireSound;
        public string pumpSound;
        public string readySound;
        public string reloadonceSound;
        public string reloadlastSound;

        /// <summary>
        /// Copied to weaponfirer only in onstart, so later changes reach the firer only after
        /// onstart or doNormal runs again.
        /// </summary>
        public int projectilecount = 1;

        /// <summary>
        /// Current spread, chosen each Update from spreadAim or spreadNormal and handed to
        /// weaponfirer.Inaccuracy.
        /// </summary>
        private float inaccuracy = 0.02f;
        public float spreadNormal = 0.08f;
        public float spreadAim = 0.02f;

        /// <summary>
        /// Force, damage and range reach weaponfirer in onstart; damage also goes to
        /// WeaponCommonProperties in Awake.
        /// </summary>
        public float force = 500;
        public float damage = 50;
        public float range;

        public float smoothdamping = 2;
        public float recoil = 5;

        /// <summary>
        /// Each clip is looked up by name in myanimation, so every clip used here must exist on
        /// that Animation component.
        /// </summary>
        public AnimationClip fireAnim;
        public AnimationClip toreloadAnim;
        public AnimationClip reloadonceAnim;
        public AnimationClip reloadlastAnim;
        public AnimationClip readyAnim;
        public AnimationClip pumpAnim;
        public AnimationClip hideAnim;

        /// <summary>
        /// Shell casing spawned from the "Bullet" pool at shellPos; shellejectdelay is the wait
        /// used only after a reload's pump.
        /// </summary>
        public GameObject shell;
        public Transform shellPos;
        public float shellejectdelay;

        /// <summary>
        /// ammo is the reserve, currentammo the loaded shells and clipSize the capacity; reloading
        /// moves shells one at a time from ammo to currentammo.
        /// </summary>
        public int ammo = 200;
        public int currentammo = 20;
        public int clipSize = 20;

        public Transform muzzle;
        public Camera weaponcamera;
        public Transform recoilCamera;

        public float runXrotation = 20;
        public float runYrotation;
        public Vector3 runposition = Vector3.zero;

        /// <summary>
        /// Used only to compute the reloadTime reported to WeaponCommonProperties; the coroutine's
        /// real waits come from clip lengths instead.
        /// </summary>
        public float perBulletReloadTime = 0.875f;

        public float pumpingTime = 1.2f;

        /// <summary>
        /// Gate flags: canfire is rebuilt every Update, canaim is cleared while reloading or
        /// retracted, and canreload is cleared when both magazine and reserve are empty.
        /// </summary>
        private bool canaim = true;
        bool canfire = true;
        bool canreload = true;

        /// <summary>
        /// True during a grenade throw; Update then blocks both firing and aiming.
        /// </summary>
        private bool retract;

        /// <summary>
        ///   state vars for reload
        /// </summary>
        private bool isreloading;

        /// <summary>
        /// Activated only for the half-second throw in setThrowGrenade.
        /// </summary>
        public throwgrenade grenadethrower;

        public raycastfire weaponfirer;
        public playercontroller playercontrol;
        public weaponselector inventory;

        /// <summary>
        ///   <para>Use this to play back animations.</para>
        /// </summary>
        private Animation myanimation;

        public ThirdPersonAnimationController thirdPersonAnimationController;
        public RuntimeAnimatorController defaultRuntimeAnimatorController;
        /// <summary>
        /// defaultRuntimeAnimatorController is overwritten from the controller's overrideController
        /// just before the shotgun controller is applied.
        /// </summary>
        public RuntimeAnimatorController shotgunRuntimeAnimatorController;

        /// <summary>
        /// One-shot inputs cleared at the end of Update, but only when Update gets past the
        /// authority check.
        /// </summary>
        public bool FireInput { get; set; }
        public bool ReloadInput { get; set; }
        public bool ThrowGrenadeInput { get; set; }
        public bool AimInput { get; set; }

        /// <summary>
        /// Full-path hash of the layer-1 state that fire and reload require before they act.
        /// </summary>
        private int trooperAimHash = Animator.StringToHash("ChestLayer.trooperAim");

        /// <summary>
        /// Legacy clips play at these speeds, and their waits are scaled by (1 + (1 − speed)), so
        /// speed 0.8 turns a 1 s clip into a 1.2 s wait. The animator gets speed minus the
        /// compensator, e.g. 1.0 − 0.1 = 0.9.
        /// </summary>
        public float fireAnimationStateSpeed = 1.0f;
        public float reloadAnimationStateSpeed = 1.0f;
        public float thirdPersonAnimationSpeedCompensator = 0.1f;

        private AnimatorStateInfo _currentAnimatorStateInfo;

        /// <summary>
        /// Set while a throw runs so OnDisable leaves the animator controller alone.
        /// </summary>
        private bool _isGrenadeThrowing;

        private void Awake()
        {
            // Registers this weapon with its shared properties and seeds them with the current
            // ammo and damage.
            var weaponCommonProperties = GetComponent<WeaponCommonProperties>();

            weaponCommonProperties.SetAmmoCount(currentammo, ammo);

            weaponCommonProperties.Damage = damage;

            weaponCommonProperties.RegisterWeaponFunctions(this, false);

            // The position fields all start from the inspector pose, so Awake overwrites any
            // runposition set in the inspector.
            normalposition = myTransform.localPosition;
            aimposition = normalposition;
            retractPos = normalposition;
            runposition = normalposition;
        }

        private void OnDestroy()
        {
            if (GetComponent<WeaponCommonProperties>() != null)
                GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
        }

        /// <summary>
        /// Overwrites both counts with the values supplied, without clamping to clipSize.
        /// </summary>
        public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
        {
            currentammo = currentAmmo;
            ammo = totalAmmo;
        }

        private void GetDefaultRunTimeAnimatorController()
        {
            defaultRuntimeAnimatorController = thirdPersonAnimationController.overrideController;
        }

        private void OnEnable()
        {
            // Jumps the fire clip to its last frame and samples it, so the weapon shows that pose
            // on enable without playing the shot.
            if (myanimation != null)
            {
                myanimation.Play(fireAnim.name);
                myanimation[fireAnim.name].normalizedTime = 1.0f;

                myanimation.Sample();
            }

            if (_isGrenadeThrowing)
            {
                _isGrenadeThrowing = false;
            }
            
            // The animator swap is delayed 0.05 s and cancelled if this object is destroyed first.
            this.InvokeActionCancelOnDestroy(ChangeAnimation, 0.05f);
        }
        
        private void ChangeAnimation()
        {
            // The inequality check skips re-capturing the default when the shotgun controller is
            // already applied, so the saved default is not replaced by the shotgun one.
            if (thirdPersonAnimationController != null)
            {
                if (thirdPersonAnimationController.animator.runtimeAnimatorController !=
                    shotgunRuntimeAnimatorController)
                {
                    GetDefaultRunTimeAnimatorController();
                    thirdPersonAnimationController.SetRuntimeAnimatorController(shotgunRuntimeAnimatorController);
                }
            }
        }
        
        private void OnDisable()
        {
            // While a throw is flagged, the shotgun controller stays on the animator.
            if (thirdPersonAnimationController != null && !_isGrenadeThrowing)
            {
                thirdPersonAnimationController.SetRuntimeAnimatorController(defaultRuntimeAnimatorController);
            }
        }

        // Use this for initialization
        private void Start()
        {
            // Start calls myanimation without a null check, so SetReferences must have supplied it
            // by then.
            startingLocalRotation = myTransform.localEulerAngles;
            myanimation.Stop();

            inaccuracy = spreadNormal;

            onstart();
        }

        // Update is called once per frame
        private void Update()
        {
            // Without authority nothing below runs, including the clearing of the input flags.
            if (!HasAuthorityToUse)
            {
                return;
            }
            
            // A manual reload only starts when the magazine is not full and there is reserve.
            if (ReloadInput && currentammo != clipSize && ammo > 0)
            {
                reload();
            }

            // Sends the spread chosen on the previous frame; the aim block below picks the next
            // one.
            weaponfirer.Inaccuracy = inaccuracy;

            //--->Grenades
            if (ThrowGrenadeInput && inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1)
            {
                // Records the throw time so another grenade waits at least one second since level
                // load.
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                ThrowGrenade();
            }
            //<---Grenades


            //--->Aim
            if (retract)
            {
                canfire = false;
                canaim = false;
            }
            else
            {
                canfire = true;

                // Aiming narrows spread, e.g. 0.08 → 0.02 with the defaults, and only when aiming
                // is allowed.
                if (AimInput && canaim)
                {
                    inaccuracy = spreadAim;
                }
                else
                {
                    inaccuracy = spreadNormal;
                }
            }
            //<---aim


            //--->Reload
            if (currentammo == 0 || currentammo <= 0)
            {
                // With an empty magazine and no reserve, firing is blocked and a trigger pull
                // plays the dry-fire sound. Otherwise a reload starts automatically.
                if (ammo <= 0)
                {
                    canfire = false;
                    canreload = false;
                    if (FireInput)
                    {
                        AudioManager.Instance.PlaySFX("dryfire", myTransform, 100);
                    }
                }
                else
                {
                    canreload = true;
                    reload();
                }
            }


            // Firing needs no reload in progress; in every other case the aim display is hidden.
            if (!isreloading && canfire)
            {
                if (FireInput)
                {
                    fire();
                }
            }
            else
            {
                inventory.ShowAim(false);
            }

            // Clearing here makes each input set by other code act for one frame.
            FireInput = false;
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;
        }

        public void doRetract()
        {
        }

        /// <summary>
        ///   Initialize the weapon
        /// </summary>
        private void onstart()
        {
            // Pushes the current ballistics and spread to the firer and the reserve to the
            // inventory.
            weaponfirer.Inaccuracy = inaccuracy;
            weaponfirer.damage = damage;
            weaponfirer.Range = range;
            weaponfirer.force = force;
            weaponfirer.projectilecount = projectilecount;

            inventory.InitCurrentWeaponAmmo(ammo);
            
           inventory.ShowAim(false);

            myanimation.Stop();

            // readySound plays and aim/fire are re-enabled only when no reload is flagged.
            if (isreloading)
            {
                reload();
            }
            else
            {
                AudioManager.Instance.PlaySFX(readySound, myTransform, 100);
                canaim = true;
                canfire = true;
            }
        }

        /// <summary>
        /// An empty magazine turns a fire request into a reload when this weapon has authority.
        /// </summary>
        public void fire()
        {
            if (currentammo <= 0 && HasAuthorityToUse)
            {
                reload();
                return;
            }

            _currentAnimatorStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            // The shot only starts when the chest layer is in the aim state, or always when there
            // is no authority.
            if (_currentAnimatorStateInfo.fullPathHash == trooperAimHash ||
                !HasAuthorityToUse)
            {
                float rnd = Random.Range(-0.05f, -0.01f);

                Timing.RunCoroutine(setfire().CancelWithDestroy(gameObject));
            }
        }


        public void reload()
        {
            _currentAnimatorStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if (_currentAnimatorStateInfo.fullPathHash == trooperAimHash || !HasAuthorityToUse)
            {
                // isreloading keeps a second reload coroutine from starting while one runs.
                if (canreload && !isreloading)
                {
                    // Reload time is the shells to load times the per-shell time, plus the pump.
                    // With clipSize 20, currentammo 15 and ammo at least 20, that is 5 × 0.875 +
                    // 1.2 = 5.575 s. With less reserve than the missing shells, the reserve count
                    // is used instead.
                    GetComponent<WeaponCommonProperties>().reloadTime =
                        (Mathf.Min(clipSize - currentammo, ammo) * perBulletReloadTime) + pumpingTime;

                    // The inventory is told first; the shells themselves are loaded by setreload.
                    inventory.ReloadWeapon();

                    Timing.RunCoroutine(setreload().CancelWithDestroy(gameObject));
                }
            }
        }

        /// <summary>
        /// Re-runs onstart, which reapplies firer settings and readiness.
        /// </summary>
        public void doNormal()
        {
            onstart();
        }

        private IEnumerator<float> ejectshell(float waitTime)
        {
            // Only the weapon with authority spawns a casing, after waitTime seconds.
            if (!HasAuthorityToUse)
            {
                yield break;
            }

            yield return Timing.WaitForSeconds(waitTime);

            PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation);
        }


        private IEnumerator<float> setreload()
        {
            // Locks aiming, weapon switching and climbing until the sequence below finishes.
            isreloading = true;

            canaim = false;
            inventory.CanSwitch = false;
            playercontrol.canclimb = false;
            myanimation[toreloadAnim.name].speed = reloadAnimationStateSpeed;

            myanimation.Play(toreloadAnim.name);

            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId,
                    reloadAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
                thirdPersonAnimationController.SetTrigger("Reload");
            }

            // Waits for the start-of-reload clip, e.g. 0.5 s at speed 1.0 or 0.6 s at speed 0.8.
            yield return Timing.WaitForSeconds(myanimation[toreloadAnim.name].length *
                                               (1 + (1 - reloadAnimationStateSpeed)));
            // One pass per shell until the magazine is full or the reserve is empty; each pass
            // adds a shell 40% into the clip's wait and spends the last 60% after.
            while (currentammo != clipSize && ammo >= 1)
            {
                myanimation[reloadonceAnim.name].speed = reloadAnimationStateSpeed;
                myanimation.Play(reloadonceAnim.name);
                if (thirdPersonAnimationController != null)
                {
                    thirdPersonAnimationController.SetTrigger("ReloadOnce");
                }

                yield return Timing.WaitForSeconds(myanimation[reloadonceAnim.name].length *
                                                   (1 + (1 - reloadAnimationStateSpeed)) * 0.4f);
                AudioManager.Instance.PlaySFX(reloadonceSound, myTransform, 100);
                ammo--;
                // The inventory is updated per shell, so an interrupted reload keeps the shells
                // already loaded.
                currentammo++;
                inventory.CurrentAmmo = currentammo;
                inventory.UpdateCurrentWeaponAmmo(ammo);
                yield return Timing.WaitForSeconds(myanimation[reloadonceAnim.name].length *
                                                   (1 + (1 - reloadAnimationStateSpeed)) * 0.6f);
            }

            AudioManager.Instance.PlaySFX(reloadlastSound, myTransform, 100);

            myanimation[pumpAnim.name].speed = fireAnimationStateSpeed;

            myanimation.Play(pumpAnim.name);

            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetTrigger("ReloadEnd");
            }

            // After the closing pump a casing is ejected and every lock is released.
            yield return Timing.WaitForSeconds(myanimation[pumpAnim.name].length *
                                               (1 + (1 - fireAnimationStateSpeed)));
            Timing.RunCoroutine(ejectshell(shellejectdelay).CancelWithDestroy(gameObject));

            playercontrol.canclimb = true;
            isreloading = false;
            canaim = true;
            inventory.CanSwitch = true;
        }


        private IEnumerator<float> setfire()
        {
            // With more than one shell, the shot is followed by a pump. Play on the pump clip
            // replaces the fire clip, since legacy Animation.Play stops other clips in the same
            // layer by default.
            if (currentammo > 1)
            {
                flashthemuzzleMethod();
                weaponfirer.fire();
                AudioManager.Instance.PlaySFX(fireSound, myTransform, 100);

                myanimation[fireAnim.name].speed = fireAnimationStateSpeed * 0.6f;
                myanimation.Play(fireAnim.name);

                if (thirdPersonAnimationController != null)
                {
                    thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId,
                        fireAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger("Fire");
                }

                currentammo--;
                inventory.CurrentAmmo = currentammo;

                myanimation.Play(pumpAnim.name);
                // The casing ejects halfway through the pump, e.g. 0.5 s for a 1 s pump clip at
                // speed 1.0.
                Timing.RunCoroutine(
                    ejectshell(myanimation[pumpAnim.name].length * 0.5f *
                               (1 + (1 - fireAnimationStateSpeed))).CancelWithDestroy(gameObject));

                // The pump sound plays once the pump clip's unscaled length has passed.
                yield return Timing.WaitForSeconds(myanimation[pumpAnim.name].length);
                AudioManager.Instance.PlaySFX(pumpSound, myTransform, 100);
            }
            else if (currentammo <= 1)
            {
                if (currentammo <= 0 && HasAuthorityToUse)
                {
                    reload();
                    yield break;
                }

                flashthemuzzleMethod();
                weaponfirer.fire();
                AudioManager.Instance.PlaySFX(fireSound, myTransform, 100);

                myanimation[fireAnim.name].speed = fireAnimationStateSpeed * 0.6f;
                myanimation.Play(fireAnim.name);

                if (thirdPersonAnimationController != null)
                {
                    thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId,
                        fireAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger("Fire");
                }

                currentammo--;
                inventory.CurrentAmmo = currentammo;
                yield return Timing.WaitForSeconds(myanimation[fireAnim.name].length * (1 + (1 - fireAnimationStateSpeed)));
            }
        }

        private IEnumerator<float> flashthemuzzle()
        {
            // Rolls the flash a random angle around its forward axis, shows it for 0.05 s, then
            // hides it.
            muzzle.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
            muzzle.gameObject.SetActive(true);

            yield return Timing.WaitForSeconds(0.05f);

            muzzle.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reused vector; only its z is changed per flash.
        /// </summary>
        private Vector3 _tempMuzzleRotation= Constants.vector3Zero;
        private void flashthemuzzleMethod()
        {
            _tempMuzzleRotation.z = Random.Range(0f, 360f);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            muzzle.gameObject.SetActive(true);
        }

        private IEnumerator<float> setThrowGrenade()
        {
            // For 0.5 s, retract blocks fire and aim, and the throw flag keeps OnDisable from
            // restoring the animator.
            retract = true;
            grenadethrower.gameObject.SetActive(true);
            _isGrenadeThrowing = true;
            
            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetTrigger("GT");
            }
            
            grenadethrower.throwstuff();

            yield return Timing.WaitForSeconds(0.5f);

            retract = false;
            canaim = true;
            _isGrenadeThrowing = false;
            grenadethrower.gameObject.SetActive(false);
        }

        /// <summary>
        /// Takes the reserve count from the inventory and echoes it back as this weapon's reserve.
        /// </summary>
        private void pickAmmo(int inventoryAmmo)
        {
            ammo = inventoryAmmo;

            inventory.UpdateCurrentWeaponAmmo(ammo);
        }

        public void ThrowGrenade()
        {
            // The inventory is told of the throw before the throw coroutine starts.
            inventory.ThrowGrenade();
            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
        }


        public bool HasAuthorityToUse { get; set; }
        public void SetPlayerAuthorityStatus(bool isLocal)
        {
            HasAuthorityToUse = isLocal;
        }

        public void InitializePlayerAuthority()
        {
            HasAuthorityToUse = true;
        }

        /// <summary>
        /// Only the field changes; weaponfirer.damage picks it up the next time onstart runs.
        /// </summary>
        public void UpdateDamage(float damageReceived)
        {
            damage = damageReceived;
        }

        /// <summary>
        /// A new size affects the full-magazine checks, reload loop and reloadTime from the next
        /// frame on.
        /// </summary>
        public void UpdateClipSize(int clipSizeReceived)
        {
            clipSize = clipSizeReceived;
        }

        public void SetReferences(List<Component> references)
        {
            // The first reference must be the Animation component; any other type makes this cast
            // throw.
            myanimation = (Animation)references[0];
        }
    }
}

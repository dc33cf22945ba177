/*
 * Drives a magazine-fed weapon held by a player in third-person view. Each frame, Update turns
 * one-frame input flags into reloads, grenade throws, spread changes and shots, then clears them.
 * Shots and reloads run as timed coroutines that pair a legacy Animation clip with triggers and
 * speed floats on an Animator. For the authoritative instance, both are refused while Animator
 * layer 1 is in the trooper fire or reload state. Clip and reserve counts live in currentammo and
 * ammo and are pushed to the weaponselector inventory after they change. SetReferences must supply
 * the Animation before Start, which uses it without a null check.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class sniperThirdPerson : MonobehaviorBase, IWeaponFunctions
    {
        public float speed;

        public string fireSound;
        public string readySound;
        public string reloadSound;

        public int ammoToReload = 20;
        public int projectilecount = 1;
        /// <summary>
        /// Current spread. For the authoritative instance, Update overwrites it every frame with
        /// spreadAim or spreadNormal and passes it to weaponfirer, so a value set here lasts only
        /// until the next frame.
        /// </summary>
        public float inaccuracy = 0.02f;

        public float spreadNormal = 0.08f;
        public float spreadAim = 0.02f;
        public float force = 500;
        public float damage = 50;
        public float range;

        public float smoothdamping = 2;

        public float recoil = 5;

        public AnimationClip fireAnim;
        public float fireAnimSpeed = 1.1f;

        public AnimationClip reloadAnim;
        public AnimationClip readyAnim;
        public AnimationClip ejectshellAnim;
        /// <summary>
        /// Seconds waited after a shell is ejected in setfire, and again at the end of setreload
        /// before weapon switching, climbing and aim are unlocked.
        /// </summary>
        public float ejectShellWaitTime = 0.3f;

        public AnimationClip hideAnim;

        public GameObject shell;
        public Transform shellPos;
        /// <summary>
        /// Delay given to ejectshell; the next shot is allowed this many seconds plus 0.5 after
        /// ejectshell starts.
        /// </summary>
        public float shellejectdelay;

        /// <summary>
        /// Reserve rounds outside the clip; setreload draws from it and pickAmmo replaces it.
        /// </summary>
        public int ammo = 200;
        /// <summary>
        /// Rounds in the clip; setfire lowers it by one per shot and setreload tops it up toward
        /// clipSize.
        /// </summary>
        public int currentammo = 20;
        public int clipSize = 20;

        public Transform muzzle;
        public Camera weaponcamera;

        public Transform recoilCamera;

        public float runXrotation = 20f;
        public float runYrotation = 0;
        private Vector3 runposition = Vector3.zero;

        /// <summary>
        /// Each flag has its own trigger. canaim is cleared during reloads and grenade throws, and
        /// canfire is recomputed each frame in Update. canreload turns false only when clip and
        /// reserve are both empty, and isreloading spans the whole setreload coroutine.
        /// </summary>
        private bool canaim = true;
        private bool canfire = true;
        private bool canreload = true;
        private bool retract = false;
        private bool isreloading = false;

        public throwgrenade grenadethrower;

        public raycastfire weaponfirer;

        public playercontroller playercontrol;

        public weaponselector inventory;
        private Animation myanimation;
        public ThirdPersonAnimationController thirdPersonAnimationController;
        /// <summary>
        /// Full path hashes compared against the current state of Animator layer 1 in fire and
        /// reload; while either state is current, an authoritative shot or reload is refused.
        /// </summary>
        private int trooperFireHash = Animator.StringToHash("ChestLayer.trooperFire");
        private int trooperReloadHash = Animator.StringToHash("ChestLayer.trooperReload");
        public Transform gunClipTransform;
        public Transform defaultGunClipTransform;

        /// <summary>
        /// The input flags are set from outside and cleared at the end of each authoritative
        /// Update, so they act as one-frame pulses that must be set again every frame to hold.
        /// </summary>
        public bool FireInput { get; set; }

        public bool ReloadInput { get; set; }

        public bool ThrowGrenadeInput { get; set; }

        public bool AimInput { get; set; }

        public float fireAnimationStateSpeed = 1f;
        public float reloadAnimationStateSpeed = 1f;

        /// <summary>
        /// Subtracted from the fire and reload speeds sent to the Animator; with default values the
        /// fire speed sent is 1 × 1.1 − 0.1 = 1.0 and the reload speed 1 − 0.1 = 0.9.
        /// </summary>
        public float thirdPersonAnimationSpeedCompensator = 0.1f;

        /// <summary>
        /// Seconds after a reload starts at which the loose clip is shown at its reload position
        /// and later hidden again; both are scheduled only when an animation controller is present.
        /// </summary>
        public float gunClipPositionSetTimeAfterReload;
        public float gunClipPositionResetTimeAfterReload;

        public bool isGunFireReloadAnimationsPlayable = true;

        AnimatorStateInfo _currentAnimtionStateInfo;

        /// <summary>
        /// Separate from canfire. This flag gates the setfire coroutine between shots: it is
        /// cleared when a shot starts and set again either by ejectshell or at the end of the
        /// last-round branch.
        /// </summary>
        private bool canFire = true;

        private void Awake()
        {
            // Registers this weapon and its starting ammo with the WeaponCommonProperties
            // component on the same object, which must be present.
            WeaponCommonProperties weaponCommonProperties = GetComponent<WeaponCommonProperties>();
            weaponCommonProperties.SetAmmoCount(currentammo, ammo);
            weaponCommonProperties.RegisterWeaponFunctions(this, false);

            // Captures the starting pose once; every stored position starts equal to the normal
            // local position.
            startingLocalRotation = myTransform.localEulerAngles;
            normalposition = myTransform.localPosition;
            aimposition = normalposition;
            retractPos = normalposition;
            runposition = normalposition;
        }

        private void OnDestroy()
        {
            // Removes UpdateAmmoCount from the component's ammoCountUpdated event if the component
            // is still present.
            if (GetComponent<WeaponCommonProperties>() != null)
            {
                GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
            }
        }

        /// <summary>
        /// Overwrites both clip and reserve counts without informing the inventory.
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

        private void OnEnable()
        {
            SetRuntimeAnimatorController();

            // Each enable restores the rotation captured in Awake and shows the default clip in
            // place of the loose reload clip.
            myTransform.localEulerAngles = startingLocalRotation;

            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
            }

            defaultGunClipTransform.gameObject.SetActive(true);
            if (myanimation != null)
            {
                // Jumps the fire clip to its last frame and samples it, so the model takes the
                // clip's end pose without playing it.
                myanimation.Play(fireAnim.name);
                myanimation[fireAnim.name].normalizedTime = 1f;
                myanimation.Sample();
            }
        }

        private void OnDisable()
        {
            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
            }

            defaultGunClipTransform.gameObject.SetActive(false);

            // Sets the Animator speed floats that setfire and setreload change back to 1 when this
            // weapon is disabled.
            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, 1f);
                thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, 1f);
            }
        }

        private void Start()
        {
            if (gunClipTransform != null)
            {
                gunclipStartingLocalPosition = gunClipTransform.localPosition;
            }

            // Needs myanimation, which only SetReferences assigns.
            myanimation.Stop();
            onstart();
        }

        private void Update()
        {
            // Non-authoritative copies read no input; their shots and reloads come only from
            // direct calls to fire and reload.
            if (!HasAuthorityToUse)
            {
                return;
            }

            //reload control
            if (ReloadInput && currentammo != clipSize && ammo > 0)
            {
                // A manual reload is requested only when the clip is not full and reserve remains;
                // reload itself may still refuse it.
                reload();
            }

            // A throw needs a grenade in the inventory and more than one second since
            // inventory.lastGrenade. The time is stamped before the throw, so input held across
            // frames cannot start a second throw within that second.
            if (ThrowGrenadeInput && inventory.grenade > 0 && (Time.timeSinceLevelLoad > inventory.lastGrenade + 1))
            {
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                ThrowGrenade();
            }

            // retract is true for the 0.5 seconds of setThrowGrenade, blocking shots and aim.
            // Otherwise canfire is set again every frame, and the empty-clip checks below may
            // clear it for this frame.
            if (retract)
            {
                canfire = false;
                canaim = false;
            }
            else
            {
                canfire = true;

                // With defaults, aiming gives a spread of 0.02 and not aiming gives 0.08; canaim
                // is false during reloads, so aim input then leaves the normal spread.
                if (AimInput && (canaim))
                {
                    inaccuracy = spreadAim;
                }
                else
                {
                    inaccuracy = spreadNormal;
                }
            }
            weaponfirer.Inaccuracy = inaccuracy;

            //Ammo control
            if (currentammo == 0 || currentammo <= 0)
            {
                // With clip and reserve both empty, shots and reloads are blocked and fire input
                // only plays the dry-fire sound. With reserve left, the empty clip starts a reload
                // automatically.
                if (ammo <= 0)
                {
                    canfire = false;
                    canreload = false;

                    if (FireInput)
                    {
                        AudioManager.Instance.PlaySFXIfNotPlaying("dryfire", myTransform, 100f);
                    }
                }
                else
                {
                    canreload = true;
                    reload();
                }
            }

            //firecontrol
            if (!isreloading && canfire)
            {
                // A shot is attempted only when not reloading and canfire holds; otherwise the aim
                // display is hidden.
                if (FireInput)
                {
                    fire();
                }
            }
            else
            {
                inventory.ShowAim(false);
            }

            FireInput = false;
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;
        }

        public void doRetract()
        {
        }

        /// <summary>
        /// The firing stats are copied to weaponfirer here, and inaccuracy again every frame in
        /// Update. Later changes to the others reach it only when onstart runs again through
        /// doNormal.
        /// </summary>
        void onstart()
        {
            weaponfirer.Inaccuracy = inaccuracy;
            weaponfirer.damage = damage;
            weaponfirer.Range = range;
            weaponfirer.force = force;
            weaponfirer.projectilecount = projectilecount;

            // Hands the reserve count to the inventory before the weapon becomes usable.
            inventory.InitCurrentWeaponAmmo(ammo);

            inventory.ShowAim(false);
            myanimation.Stop();

            // When isreloading is still set, reload is called instead; the ready sound is skipped
            // and canaim and canfire are left unchanged.
            if (isreloading)
            {
                reload();
            }
            else
            {
                AudioManager.Instance.PlaySFX(readySound, myTransform, 100f);
                canaim = true;
                canfire = true;
            }
        }

        public void fire()
        {
            // An authoritative shot needs layer 1 outside the fire and reload states and the
            // legacy clip idle; a non-authoritative call skips all three checks.
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if ((_currentAnimtionStateInfo.fullPathHash != trooperFireHash &&
                _currentAnimtionStateInfo.fullPathHash != trooperReloadHash &&
                !myanimation.isPlaying) || !HasAuthorityToUse)
            {
                // An authoritative call on an empty clip reloads instead of shooting.
                if (currentammo <= 0 && HasAuthorityToUse)
                {
                    reload();
                }
                else
                {
                    // CancelWithDestroy ties the coroutine to this object, so it stops if the
                    // weapon is destroyed mid-shot.
                    Timing.RunCoroutine(setfire().CancelWithDestroy(gameObject));
                }
            }
        }

        public void reload()
        {
            // Besides the Animator check, canreload and !isreloading are required for the
            // authoritative instance. A reload already running, or empty clip and reserve,
            // therefore blocks a new reload.
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if ((_currentAnimtionStateInfo.fullPathHash != trooperFireHash &&
                _currentAnimtionStateInfo.fullPathHash != trooperReloadHash &&
               canreload && !isreloading) || !HasAuthorityToUse)
            {
                // The inventory is told first; setreload then does the timed clip swap and ammo
                // transfer.
                inventory.ReloadWeapon();
                Timing.RunCoroutine(deactivateShell((myanimation[reloadAnim.name].length * 0.5f)*(1f+(1f-reloadAnimationStateSpeed))).CancelWithDestroy(gameObject));
                Timing.RunCoroutine(setreload().CancelWithDestroy(gameObject));
            }
        }

        /// <summary>
        /// Invoked by name from setreload: hides the default clip and shows the loose clip at
        /// reloadLocalPositionOfGunClip.
        /// </summary>
        private void SetGunClipPosition()
        {
            defaultGunClipTransform.gameObject.SetActive(false);
            if (gunClipTransform != null)
            {
                    gunClipTransform.gameObject.SetActive(true);
                    gunClipTransform.localPosition = reloadLocalPositionOfGunClip;
            }
        }

        /// <summary>
        /// Undoes SetGunClipPosition, returning the loose clip to the local position saved in
        /// Start.
        /// </summary>
        private void ResetGunClipPosition()
        {
            defaultGunClipTransform.gameObject.SetActive(true);
            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
                gunClipTransform.localPosition = gunclipStartingLocalPosition;
            }
        }

        /// <summary>
        /// Re-runs onstart, which copies the firing stats to weaponfirer again and repeats the
        /// ready sequence.
        /// </summary>
        public void doNormal()
        {
            onstart();
        }

        /// <summary>
        /// Splits on the clip count. With more than one round, canFire is restored later by
        /// ejectshell. With one round left, no shell is ejected and canFire returns after the
        /// scaled full fire clip length. While canFire is false, the coroutine does nothing, so
        /// shots requested too soon are dropped.
        /// </summary>
        IEnumerator<float> setfire()
        {
            if (currentammo > 1 && canFire)
            {
                canFire = false;

                flashthemuzzleMethod();

                weaponfirer.fire();


                AudioManager.Instance.PlaySFX(fireSound, myTransform, 100);

                float randomZ = Random.Range(-0.05f, -0.01f);

                // The legacy clip and the Animator get the same combined speed, minus the
                // compensator for the Animator.
                myanimation[fireAnim.name].speed = fireAnimationStateSpeed * fireAnimSpeed;

                myanimation.Play(fireAnim.name);

                if (thirdPersonAnimationController != null)
                {
                    thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, (fireAnimationStateSpeed * fireAnimSpeed) - thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger("Fire");
                }

                // The clip count falls before the wait, so the inventory shows the new count at
                // the moment of the shot.
                currentammo -= 1;
                inventory.CurrentAmmo = currentammo;
                AudioManager.Instance.PlaySFX(readySound, myTransform, 100);

                // Waits 45 percent of the fire clip, lengthened when the combined speed is below 1
                // and shortened above it; a 1 second clip at speed 1.1 waits 0.45 × 0.9 = 0.405
                // seconds.
                yield return Timing.WaitForSeconds((myanimation[fireAnim.name].length*0.45f) * (1f+(1f-fireAnimationStateSpeed * fireAnimSpeed)));

                // Runs alongside this coroutine; canFire is restored by ejectshell, not here.
                Timing.RunCoroutine(ejectshell(shellejectdelay).CancelWithDestroy(gameObject));

                yield return Timing.WaitForSeconds(ejectShellWaitTime);
            }
            else if (currentammo <= 1 && canFire)
            {
                canFire = false;

                if (currentammo <= 0)
                {
                    reload();
                    yield return 0f;
                }

                flashthemuzzleMethod();

                weaponfirer.fire();


                float randomZ = Random.Range(-0.05f, -0.01f);
                AudioManager.Instance.PlaySFX(fireSound, myTransform, 100);

                myanimation[fireAnim.name].speed = fireAnimationStateSpeed * fireAnimSpeed;

                myanimation.Play(fireAnim.name);

                if (thirdPersonAnimationController != null)
                {
                    thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, (fireAnimationStateSpeed * fireAnimSpeed) - thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger("Fire");
                }

                currentammo -= 1;
                inventory.CurrentAmmo = currentammo;

                // A 1 second clip at combined speed 1.1 blocks the next shot for 1 × 0.9 = 0.9
                // seconds.
                yield return Timing.WaitForSeconds((myanimation[fireAnim.name].length) * (1f + (1f - fireAnimationStateSpeed * fireAnimSpeed)));
                canFire = true;
            }
        }

        /// <summary>
        /// Spawns a shell from the Bullet pool on the authoritative instance only, then allows the
        /// next shot 0.5 seconds later on every instance.
        /// </summary>
        IEnumerator<float> ejectshell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);

            if (HasAuthorityToUse)
            {

                PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation); //ejecting the shell
            }

            yield return Timing.WaitForSeconds(0.5f);
            canFire = true;
        }

        IEnumerator<float> deactivateShell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);
        }

        /// <summary>
        /// Splits a reload into two equal waits around the ammo transfer, each half the reload clip
        /// length scaled by 1 + (1 − reloadAnimationStateSpeed). It then waits ejectShellWaitTime
        /// before unlocking switching, climbing and aim. A 2 second clip at speed 1 waits 1 s,
        /// moves rounds, waits 1 s, then waits 0.3 s.
        /// </summary>
        IEnumerator<float> setreload()
        {
            inventory.CanSwitch = false;
            isreloading = true;


            AudioManager.Instance.PlaySFX(reloadSound, myTransform, 100);

            myanimation[reloadAnim.name].speed = reloadAnimationStateSpeed;
            myanimation.Play(reloadAnim.name);

            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, reloadAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
                thirdPersonAnimationController.SetTrigger("Reload");
                // Invoke looks methods up by name, so renaming SetGunClipPosition or
                // ResetGunClipPosition stops these calls without a compile error.
                Invoke("SetGunClipPosition", gunClipPositionSetTimeAfterReload);
                Invoke("ResetGunClipPosition", gunClipPositionResetTimeAfterReload);
            }

            playercontrol.canclimb = false;

            int oldammo = currentammo;

            canaim = false;

            yield return Timing.WaitForSeconds((myanimation[reloadAnim.name].length * 0.5f) * (1f + (1f - reloadAnimationStateSpeed)));
            // The transfer is the smaller of the free clip space and the reserve: clipSize 20 with
            // 5 left and 8 in reserve gives min(15, 8) = 8, leaving 13 in the clip and 0 in
            // reserve.
            int addition = Mathf.Clamp(clipSize - oldammo, clipSize - oldammo, ammo);
            currentammo += addition;
            inventory.CurrentAmmo = currentammo;
            ammo -= addition;
            inventory.UpdateCurrentWeaponAmmo(ammo);

            yield return Timing.WaitForSeconds((myanimation[reloadAnim.name].length * 0.5f) * (1f + (1f - reloadAnimationStateSpeed)));

            AudioManager.Instance.PlaySFX(readySound, myTransform, 100);

            yield return Timing.WaitForSeconds(ejectShellWaitTime);

            playercontrol.canclimb = true;
            isreloading = false;
            canaim = true;
            inventory.CanSwitch = true;
        }

        /// <summary>
        /// Rolls the muzzle flash to a random angle about its local z axis, shows it for 0.05
        /// seconds and hides it again.
        /// </summary>
        IEnumerator<float> flashthemuzzle()
        {
            var muzzleLocalEulerAngles = muzzle.transform.localEulerAngles;
            muzzleLocalEulerAngles = new Vector3(muzzleLocalEulerAngles.x, muzzleLocalEulerAngles.y, Random.Range(0, 360f));
            muzzle.transform.localEulerAngles = muzzleLocalEulerAngles;
            muzzle.gameObject.SetActive(true);

            yield return Timing.WaitForSeconds(0.05f);

            muzzle.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reused for each flash; only z is written, so x and y stay at their initial value.
        /// </summary>
        Vector3 _tempMuzzleRotation = Constants.vector3Zero;

        /// <summary>
        /// Shows the flash at a random roll without a timed hide, and reports the shot through
        /// notifyWeaponShoot on the authoritative instance only.
        /// </summary>
        void flashthemuzzleMethod()
        {
            _tempMuzzleRotation.z = Random.Range(0, 360f);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;

            if(HasAuthorityToUse)
            notifyWeaponShoot(Enums.EWeaponActionType.WEAPON_FIRE);
        
             muzzle.gameObject.SetActive(true);
        }

        /// <summary>
        /// Sets retract for 0.5 seconds so Update blocks shots and aim, and activates the grenade
        /// thrower object before calling throwstuff on it.
        /// </summary>
        IEnumerator<float> setThrowGrenade()
        {
            retract = true;

            grenadethrower.gameObject.SetActive(true);

            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetTrigger("GT");
            }
            
            grenadethrower.throwstuff();


            yield return Timing.WaitForSeconds(0.5f);
            retract = false;
            canaim = true;
            grenadethrower.gameObject.SetActive(false);
        }

        /// <summary>
        /// Replaces the reserve with the inventory's count rather than adding to it.
        /// </summary>
        void pickAmmo(int inventoryAmmo)
        {
            ammo = inventoryAmmo;
            inventory.UpdateCurrentWeaponAmmo(ammo);
        }

        /// <summary>
        /// The inventory is updated first, then the timed throw starts.
        /// </summary>
        public void ThrowGrenade()
        {
            inventory.ThrowGrenade();
            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
        }

        public bool HasAuthorityToUse { get; set; }

        /// <summary>
        /// Remote instances get false, so they read no input and bypass the authority checks in
        /// fire and reload.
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

        /// <summary>
        /// Takes effect at once, since Update's manual reload test and setreload's top-up both read
        /// clipSize.
        /// </summary>
        public void UpdateClipSize(int clipSizeReceived)
        {
            clipSize = clipSizeReceived;
        }

        /// <summary>
        /// Expects the Animation at index 0 and the default clip Transform at index 1. The last
        /// element's object is moved under gunClipTransform with zero local position and rotation,
        /// keeping a parent-relative pose rather than its world pose.
        /// </summary>
        public void SetReferences(List<Component> references)
        {
            myanimation = (Animation)references[0];
            defaultGunClipTransform = (Transform)references[1];

            
            GameObject gunClipObj = references[references.Count - 1].gameObject;
            gunClipObj.transform.SetParent(gunClipTransform, false);
            gunClipObj.transform.localPosition = Constants.vector3Zero;
            gunClipObj.transform.localRotation = Constants.quaternionIdentity;
        }
    }
}

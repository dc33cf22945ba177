/*
 * Runs a shotgun-style weapon held by a third-person character. Update reads per-frame input
 * flags, checks them against ammo, reload and grenade state, and then clears them. Firing and
 * reloading play on a legacy Animation component and, when one is present, on an Animator-based
 * third-person controller. For the copy with authority, the controller's chest-layer state blocks
 * a new shot or reload while one is still playing. A reload runs as a timed coroutine that moves
 * ammo from the reserve into the clip halfway through, while two Invoke calls swap which gun-clip
 * object is visible. Ammo counts stay in step with WeaponCommonProperties and the inventory, and
 * SetReferences must supply the Animation and clip objects before Start runs.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class sluggerThirdPerson : MonobehaviorBase, IWeaponFunctionsExtended
    {
        public float speed = 1;//speed for firing
        public string fireSound;
        public string readySound;
        public string reloadSound;
        public Transform projectile;
        public Transform projectilePos;
        public GameObject shell;
        public Transform shellPos;
        public float shellejectdelay;
        public float smoothdamping = 2;
        public float recoil = 5;
        public AnimationClip fireAnim;
        public float fireAnimSpeed = 1.1f;
        public AnimationClip reloadAnim;
        public AnimationClip readyAnim;
        public AnimationClip hideAnim;
        public int ammo = 200;
        public int currentammo = 20;
        public int clipSize = 20;
        public int projectileCount = 12;
        public float inaccuracy = 0.02f;
        public float spreadAim = 0.02f;
        public float spreadNormal = 0.03f;
        public float range;
        public Transform muzzle;
        public Camera weaponcamera;
        public Transform recoilCamera;
        public float runXrotation = 20;
        public float runYrotation;
        /// <summary>
        /// Update recomputes canfire and canaim each frame from retract. canreload is cleared once
        /// both the clip and the reserve are empty, and setreload holds isreloading for the whole
        /// reload wait.
        /// </summary>
        bool canaim = true;
        bool canfire = true;
        bool canreload = true;
        bool retract;
        bool isreloading;
        public throwgrenade grenadethrower;
        public float damage = 0f;
        /// <summary>
        /// These are one-shot input flags set from outside. Update acts on them and clears all four
        /// at the end of each frame, so they must be set again on every frame the input is held.
        /// </summary>
        public bool FireInput { get; set; }
        public bool ReloadInput { get; set; }
        public bool ThrowGrenadeInput { get; set; }
        public bool AimInput { get; set; }

        public raycastfire _weaponFirer;
        public playercontroller playercontrol;
        public weaponselector inventory;
        Animation myanimation;
        public ThirdPersonAnimationController thirdPersonAnimationController;
        /// <summary>
        /// These are full-path hashes of the chest-layer fire and reload states, compared against
        /// animator layer 1 to detect an action already playing.
        /// </summary>
        int trooperFireHash = Animator.StringToHash("ChestLayer.trooperFire");
        int trooperReloadHash = Animator.StringToHash("ChestLayer.trooperReload");
        public float fireAnimationStateSpeed = 1;
        public float reloadAnimationStateSpeed = 1;
        /// <summary>
        /// This is subtracted from the speeds sent to the animator, so a fire speed of 1 x 1.1
        /// reaches the animator as 1.0.
        /// </summary>
        public float thirdPersonAnimationSpeedCompensator = 0.1f;
        /// <summary>
        /// This is refreshed only when a third-person controller exists; otherwise it keeps its
        /// last value.
        /// </summary>
        AnimatorStateInfo _currentAnimtionStateInfo;

        public Transform gunClipTransform;
        public Transform defaultGunClipTransform;
        /// <summary>
        /// These delays in seconds go to Invoke when a reload starts: one shows the loose clip and
        /// the other restores the default clip.
        /// </summary>
        public float gunClipPositionSetTimeAfterReload = 0;
        public float gunClipPositionResetTimeAfterReload = 0;

        void Awake()
        {
            // Registers the starting counts and this weapon's functions with the shared properties
            // component and subscribes to its ammo updates; OnDestroy removes the subscription.
            WeaponCommonProperties weaponCommonProperties = GetComponent<WeaponCommonProperties>();
            weaponCommonProperties.SetAmmoCount(currentammo, ammo);
            weaponCommonProperties.ammoCountUpdated += UpdateAmmoCount;
            weaponCommonProperties.Damage = damage;
            weaponCommonProperties.RegisterWeaponFunctions(this, false);

            // Every pose position starts at the current local position.
            normalposition = myTransform.localPosition;
            aimposition = normalposition;
            retractPos = normalposition;
            runposition = normalposition;
        }

        void OnDestroy()
        {
            if (GetComponent<WeaponCommonProperties>() != null) {
                GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
            }
        }

        /// <summary>
        /// Handles ammoCountUpdated by overwriting both the loaded count and the reserve count.
        /// </summary>
        public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
        {
            currentammo = currentAmmo;
            ammo = totalAmmo;
        }

        void SetRuntimeAnimatorController()
        {
            if (thirdPersonAnimationController != null) {
                thirdPersonAnimationController.SetDefaultRuntimeAnimatorController();
            }
        }

        void OnEnable()
        {
            SetRuntimeAnimatorController();

            // Each enable starts with the default clip shown and the loose clip hidden, which
            // undoes any swap left over from a reload that was cut short.
            defaultGunClipTransform.gameObject.SetActive(true);
            if (gunClipTransform != null) {
                gunClipTransform.gameObject.SetActive(false);
            }

            // Poses the legacy animation at the last frame of the fire clip so the weapon appears
            // at rest. myanimation stays null until SetReferences has run.
            if (myanimation != null) {
                myanimation.Play(fireAnim.name);
                myanimation[fireAnim.name].normalizedTime = 1;
                myanimation.Sample();
            }
        }

        void OnDisable()
        {
            defaultGunClipTransform.gameObject.SetActive(false);
            if (gunClipTransform != null) {
                gunClipTransform.gameObject.SetActive(false);
            }
            
            // Resets both animator speed parameters to 1, so the next weapon does not play at this
            // weapon's fire or reload speed.
            if (thirdPersonAnimationController != null) {
                thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, 1);
                thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, 1);
            }
        }

        Vector3 _tempMuzzleRotation = Constants.vector3Zero;

        void Start()
        {
            if (gunClipTransform != null) {
                gunclipStartingLocalPosition = gunClipTransform.localPosition;
            }
            startingLocalRotaion = myTransform.localEulerAngles;
            // Throws if SetReferences has not yet assigned myanimation.
            myanimation.Stop();
            onstart();
        }

        void Update()
        {
            // Only the copy with authority reads input here.
            if (HasAuthorityToUse == false) {
                return;
            }
            // A manual reload needs a clip that is not full and some reserve; reload() still
            // checks canreload and isreloading itself.
            if (ReloadInput && currentammo != clipSize && ammo > 0)
                reload();
            // Pushes the spread computed on the previous frame to the firer before it is
            // recomputed below, so a change in aim takes effect on the next frame.
            _weaponFirer.inaccuracy = inaccuracy;
            // A grenade needs stock and at least one second since the last throw, timed against
            // the inventory's lastGrenade.
            if (ThrowGrenadeInput && inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1)
            {
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                ThrowGrenade();
            }

            // retract is true during a grenade throw and blocks both firing and aiming.
            if (retract == false)
            {
                canfire = true;

                if (AimInput && canaim)
                    inaccuracy = spreadAim;
                else
                    inaccuracy = spreadNormal;
            }
            else
            {
                canfire = false;
                canaim = false;
            }
            // When the clip is empty and no reserve is left, firing gives a dry-fire sound and
            // reloading is disabled. Otherwise a reload starts automatically.
            if (currentammo == 0 || currentammo <= 0)
            {
                if (ammo <= 0)
                {
                    canfire = false;
                    canreload = false;
                    if (FireInput)
                    {
                        AudioManager.Instance.PlaySFX("dryfire", myTransform, 100f);
                    }
                }
                else
                {
                    canreload = true;
                    reload();
                }
            }

            // Firing is skipped while the reload coroutine runs, and any frame that cannot fire
            // also hides the aim display.
            if (!isreloading && canfire)
            {
                if (FireInput)
                    fire();
            }
            else
                inventory.ShowAim(false);

            // Clearing every flag here makes each input a single-frame request.
            FireInput = false;
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;
        }

        public void doRetract()
        {
        }

        /// <summary>
        /// Pushes range and pellet count to the firer. It then either resumes a reload that was in
        /// progress or plays the ready sound and re-enables aim and fire.
        /// </summary>
        void onstart()
        {
            _weaponFirer.Range = range;
            _weaponFirer.projectilecount = projectileCount;
            inventory.InitCurrentWeaponAmmo(ammo);

            inventory.ShowAim(false);
            myanimation.Stop();
            if (isreloading)
                reload();
            else
            {
                AudioManager.Instance.PlaySFX(readySound, myTransform, 100f);
                canaim = true;
                canfire = true;
            }
        }

        //fire projectiles like 1 or 2 projectile per shot like seeker missiles, rockets etc
        void FireProjectile()
        {
            // Spawns one pooled rocket at projectilePos and stamps it with the owning root object,
            // plus the weapon id and damage from WeaponCommonProperties.
            rocket rocketCached = PoolManager.Pools["Bullet"].Spawn(projectile, projectilePos.transform.position, projectilePos.transform.rotation).GetComponent<rocket>();
            rocketCached.owner = myTransform.root.gameObject;

            WeaponCommonProperties weaponCommonProperties = GetComponent<WeaponCommonProperties>();
            rocketCached.sourceWeaponId = weaponCommonProperties.weaponId;
            rocketCached.damage = weaponCommonProperties.Damage;
        }

        public void fire()
        {
            // Layer 1 is the chest layer. While its fire or reload state plays, the copy with
            // authority refuses a new shot, which paces firing to the animation length; copies
            // without authority always play the shot.
            if (thirdPersonAnimationController != null)
                _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);

            if (_currentAnimtionStateInfo.fullPathHash == trooperFireHash || 
                _currentAnimtionStateInfo.fullPathHash == trooperReloadHash)
            {
                if (HasAuthorityToUse) {
                    return;
                }
            }

            // On the copy with authority, an empty clip turns the trigger into a reload.
            if (currentammo <= 0 && HasAuthorityToUse)
            {
                reload();
                return;
            }

            float slugRotateZ = Random.Range(-0.05f, -0.01f);

            _weaponFirer.fire();
            flashthemuzzleMethod();
            ejectshellMethod();
            AudioManager.Instance.PlaySFX(fireSound, myTransform, 100f);
            AudioManager.Instance.PlaySFX("slugImpact", myTransform, 100f);

            // Clip speed is the product of the two multipliers, for example 1 x 1.1 = 1.1. The
            // animator gets the same value minus the compensator.
            myanimation[fireAnim.name].speed = fireAnimationStateSpeed*fireAnimSpeed;
            myanimation.Play(fireAnim.name);

            if (thirdPersonAnimationController != null) {
                thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, fireAnimationStateSpeed * fireAnimSpeed - thirdPersonAnimationSpeedCompensator);
                thirdPersonAnimationController.SetTrigger("Fire");
            }

            // Ammo drops on every copy that plays the shot, and the inventory display is updated
            // to match.
            currentammo--;
            inventory.CurrentAmmo = currentammo;
        }

        public void reload()
        {          
            // This is the same chest-layer gate as in fire: the copy with authority cannot start a
            // reload during a fire or reload animation.
            if (thirdPersonAnimationController != null)
                _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);

            if (_currentAnimtionStateInfo.fullPathHash == trooperFireHash || 
                _currentAnimtionStateInfo.fullPathHash == trooperReloadHash) {
                if (HasAuthorityToUse) {
                    return;
                }
            }

            // canreload is false only after both the clip and the reserve ran dry, and isreloading
            // stops a second reload from stacking on the first.
            if (canreload && !isreloading)
            {
                inventory.ReloadWeapon();

                // Wait stretches linearly as the speed drops, e.g. a 2 s clip at speed 0.8 waits 2
                // * 1.2 = 2.4 s; at speed 1 it equals the clip length.
                Timing.RunCoroutine(setreload(/*waitTime:*/myanimation[reloadAnim.name].length * (1f + (1f - reloadAnimationStateSpeed))).CancelWithDestroy(gameObject));

                AudioManager.Instance.PlaySFX(reloadSound, myTransform, 100f);

                myanimation[reloadAnim.name].speed = reloadAnimationStateSpeed;
                myanimation.Play(reloadAnim.name);

                if (thirdPersonAnimationController != null) {
                    thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, reloadAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger("Reload");
                    // The clip swaps are scheduled only when a third-person controller is present,
                    // and both are timed from the start of the reload.
                    Invoke("SetGunClipPosition", gunClipPositionSetTimeAfterReload);
                    Invoke("ResetGunClipPosition", gunClipPositionResetTimeAfterReload);
                }
            }
        }

        /// <summary>
        /// Hides the default clip and shows the loose clip at its reload position.
        /// </summary>
        void SetGunClipPosition()
        {
            defaultGunClipTransform.gameObject.SetActive(false);
            if (gunClipTransform != null) {
                gunClipTransform.gameObject.SetActive(true);
                gunClipTransform.localPosition = reloadLocalPositionOfGunClip;
            }
        }

        /// <summary>
        /// Shows the default clip again and returns the hidden loose clip to the position recorded
        /// in Start.
        /// </summary>
        void ResetGunClipPosition()
        {
            defaultGunClipTransform.gameObject.SetActive(true);
            if (gunClipTransform != null) {
                gunClipTransform.gameObject.SetActive(false);
                gunClipTransform.localPosition = gunclipStartingLocalPosition;
            }
        }

        public void doNormal()
        {
            onstart();
        }

        /// <summary>
        /// Locks climbing, weapon switching and aiming for the whole wait and moves ammo at its
        /// midpoint.
        /// </summary>
        IEnumerator<float> setreload(float waitTime)
        {
            playercontrol.canclimb = false;
            inventory.CanSwitch = false;
            int oldammo = currentammo;
            isreloading = true;
            canaim = false;
            yield return Timing.WaitForSeconds(waitTime * 0.5f);
            // Mathf.Clamp here gives the smaller of the clip gap and the reserve. With a 20-round
            // clip, 5 loaded and 8 in reserve, min(15, 8) = 8, while a reserve of 30 gives 15.
            int addition = Mathf.Clamp(clipSize - oldammo, clipSize - oldammo, ammo);
            currentammo += addition;
            inventory.CurrentAmmo = currentammo;
            ammo -= addition;
            inventory.UpdateCurrentWeaponAmmo(ammo);
            yield return Timing.WaitForSeconds(waitTime * 0.5f);
            isreloading = false;
            canaim = true;
            inventory.CanSwitch = true;
            playercontrol.canclimb = true;
        }

        /// <summary>
        /// Waits, then spawns a pooled shell and kicks it with a fixed relative force and spin.
        /// </summary>
        IEnumerator<float> ejectshell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);
            GameObject shellObj = PoolManager.Pools["Bullet"].Spawn(shell, shellPos.position, shellPos.rotation).gameObject;
            shellObj.GetComponent<Rigidbody>().AddRelativeForce(20f, 80f, 0f);
            shellObj.GetComponent<Rigidbody>().AddRelativeTorque(35f, 45f, 0f);
        }

        IEnumerator<float> deactivateShell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);
        }

        /// <summary>
        /// Only the copy with authority spawns a shell, and no force is applied to it.
        /// </summary>
        void ejectshellMethod()
        {
            if (HasAuthorityToUse) {
                PoolManager.Pools["Bullet"].Spawn(shell, shellPos.position, shellPos.rotation);
            }
        }

        /// <summary>
        /// Gives the flash a random roll and shows it; this method does not hide it again.
        /// </summary>
        void flashthemuzzleMethod()
        {
            _tempMuzzleRotation.z = Random.Range(0f, 360f);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            muzzle.gameObject.SetActive(true);
        }

        /// <summary>
        /// This coroutine version hides the flash again after 0.05 s.
        /// </summary>
        IEnumerator<float> flashthemuzzle()
        {
            muzzle.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
            muzzle.gameObject.SetActive(true);
            yield return Timing.WaitForSeconds(0.05f);
            muzzle.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets retract for half a second while the grenade is thrown, which Update turns into no
        /// firing and no aiming. Aim is re-enabled afterwards.
        /// </summary>
        IEnumerator<float> setThrowGrenade()
        {
            retract = true;
            grenadethrower.gameObject.SetActive(true);
            if (thirdPersonAnimationController != null) {
                thirdPersonAnimationController.SetTrigger("GT");
            }
            grenadethrower.throwstuff();
            yield return Timing.WaitForSeconds(0.5f);
            retract = false;
            canaim = true;
            grenadethrower.gameObject.SetActive(false);
        }
        void pickAmmo(int inventoryAmmo)
        {
            // Replaces the reserve count outright instead of adding to it.
            ammo = inventoryAmmo;
            inventory.UpdateCurrentWeaponAmmo(ammo);
        }
        #region IWeaponFunctionsExtended

        public bool HasAuthorityToUse {
            get; set;
        }

        public void SetPlayerAuthorityStatus(bool isLocal)
        {
            // isLocal decides whether Update reads input and whether fire and reload apply their
            // animation and empty-clip gates.
            HasAuthorityToUse = isLocal;
        }

        public void InitializePlayerAuthority()
        {
            HasAuthorityToUse = true;
        }

        public void fire(Vector3 position, Quaternion rotation)
        {
            // Moves the projectile spawn point to the given pose before firing.
            projectilePos.position = position;
            projectilePos.rotation = rotation;
            fire();
        }

        public void ThrowGrenade()
        {
            inventory.ThrowGrenade();
            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
        }

        public void UpdateDamage(float damageReceived)
        {
            // Only the local damage field changes here.
            damage = damageReceived;
        }

        public void UpdateClipSize(int clipSizeReceived)
        {
            clipSize = clipSizeReceived;
        }

        public void SetReferences(List<Component> references)
        {
            // Expects the Animation at index 0, the default clip Transform at index 1 and the
            // loose clip as the last entry. The loose clip is reparented under gunClipTransform
            // with zeroed local position and rotation.
            myanimation = (Animation)references[0];
            defaultGunClipTransform = (Transform)references[1];
            GameObject gunClipObj = references[references.Count-1].gameObject;
            gunClipObj.transform.SetParent(gunClipTransform, false);
            gunClipObj.transform.localPosition = Constants.vector3Zero;
            gunClipObj.transform.localRotation = Constants.quaternionIdentity;
        }

        #endregion
    }
}

/*
 * Runs a rocket launcher for a third-person player. Outside code sets the one-frame input flags.
 * While HasAuthorityToUse is true, Update turns them into a reload, a grenade throw or a shot,
 * then clears them. fire spawns a pooled projectile, hides the loaded rocket, drives the
 * third-person animator and reloads on an empty clip. reload starts setreload, which over a timed
 * sequence moves rounds from the reserve into the clip and swaps the rocket between hands. Clip
 * and reserve counts are mirrored into the weaponselector inventory. SetReferences supplies
 * myanimation and rocket, which Start, fire and reload use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class RPGThirdPerson : MonobehaviorBase, IWeaponFunctionsExtended
    {
        public float speed = 1;

        public string fireSound;

        public string reloadSound;

        public int ammoToReload = 1;

        public float smoothdamping = 2;

        public float recoil = 5;

        public Transform rocket;

        public Transform projectile;

        public Transform projectilePos;

        public Transform muzzle;

        public AnimationClip fireAnim;

        public float fireAnimSpeed = 1.1f;

        public AnimationClip reloadAnim;

        /// <summary>
        /// Reserve rounds outside the clip; setreload draws from it, and once it reaches zero no
        /// further reload starts.
        /// </summary>
        public int ammo = 200;

        /// <summary>
        /// Rounds in the loaded clip; each fire call takes one.
        /// </summary>
        public int currentammo = 20;

        public int clipSize = 20;

        public Camera weaponcamera;

        public Transform recoilCamera;

        public float runXrotation = 20;

        public float runYrotation;

        private bool canaim = true;

        private bool canfire = true;

        private bool canreload = true;

        /// <summary>
        /// While set, Update clears canfire and canaim; setThrowGrenade holds it for the half
        /// second of a throw.
        /// </summary>
        private bool retract;

        /// <summary>
        /// True from the start to the end of setreload; Update blocks firing while it holds, and
        /// reload refuses to start another.
        /// </summary>
        private bool isreloading;

        public throwgrenade grenadethrower;

        public float damage;

        public playercontroller playercontrol;

        public weaponselector inventory;

        private Animation myanimation;

        public ThirdPersonAnimationController thirdPersonAnimationController;
        /// <summary>
        /// Full-path hashes of the chest layer's fire and reload states, compared with animator
        /// layer 1 so that a shot or reload is not started again while one is playing.
        /// </summary>
        private int trooperFireHash = Animator.StringToHash("ChestLayer.trooperFire");

        private int trooperReloadHash = Animator.StringToHash("ChestLayer.trooperReload");

        public float fireAnimationStateSpeed = 1.0f;

        public float reloadAnimationStateSpeed = 1.0f;

        /// <summary>
        /// Subtracted from each speed sent to the third-person animator; with the defaults, fire
        /// gets 1 × 1.1 − 0.1 = 1.0 and reload gets 1 − 0.1 = 0.9.
        /// </summary>
        public float thirdPersonAnimationSpeedCompensator = 0.1f;

        AnimatorStateInfo _currentAnimtionStateInfo;

        public Transform leftHandRocket;

        #region IWeaponFunctionsExtended Implementation
        private WeaponCommonProperties weaponProperties;
        public bool FireInput { get; set; }
        public bool ReloadInput { get; set; }
        public bool ThrowGrenadeInput { get; set; }
        public bool AimInput { get; set; }

        /// <summary>
        /// Publishes the starting clip, reserve and damage to WeaponCommonProperties and registers
        /// this object as its weapon functions; all four poses start equal to the resting local
        /// position.
        /// </summary>
        private void Awake()
        {
            weaponProperties = GetComponent<WeaponCommonProperties>();
            weaponProperties.SetAmmoCount(currentammo, ammo);
            weaponProperties.Damage = damage;
            weaponProperties.RegisterWeaponFunctions(this, false);

            normalposition = myTransform.localPosition;
            aimposition = normalposition;
            retractPos = normalposition;
            runposition = normalposition;
        }

        /// <summary>
        /// Looks the properties component up again and skips the step if none is found; once
        /// detached, ammo updates no longer reach this component.
        /// </summary>
        private void OnDestroy()
        {
            if(GetComponent<WeaponCommonProperties>() != null)
            {
                GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
            }
        }

        /// <summary>
        /// Overwrites the clip and reserve counts with values pushed from outside; the inventory is
        /// not updated here.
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
        /// Plays the reload clip, jumps to its last frame and samples it, so the first-person model
        /// shows the finished-reload pose; skipped while myanimation is still null.
        /// </summary>
        private void OnEnable()
        {
            SetRuntimeAnimatorController();

            leftHandRocket.gameObject.SetActive(false);

            if (myanimation != null)
            {
                myanimation.Play(reloadAnim.name);
                myanimation[reloadAnim.name].normalizedTime = 1;
                myanimation.Sample();
            }
        }

        /// <summary>
        /// Sets both animator speed parameters back to 1 so this weapon's fire and reload speeds do
        /// not stay set after it is put away; the left-hand rocket is hidden in case a reload was
        /// cut short.
        /// </summary>
        private void OnDisable()
        {
            leftHandRocket.gameObject.SetActive(false);

            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, 1);
                thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, 1);
            }
        }

        /// <summary>
        /// Records the starting local rotation and stops any legacy animation before onstart
        /// readies the weapon.
        /// </summary>
        private void Start()
        {
            startingLocalRotation = myTransform.localEulerAngles;
            myanimation.Stop();
            onstart();
        }

        private void Update()
        {
            // Copies without authority stop here, and their input flags are not cleared.
            if(HasAuthorityToUse == false)
            {
                return;
            }
            // A requested reload runs only when the clip is not full and reserve rounds remain.
            if (ReloadInput && currentammo != clipSize && ammo > 0)
            {
                reload();
            }
            // A throw needs a grenade in the inventory and at least one second since the last
            // throw: with lastGrenade at 10.0, a press at 10.8 is ignored and one at 11.05 throws.
            if (ThrowGrenadeInput && inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1f)
            {
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                ThrowGrenade();
            }

            // canaim is cleared here but not restored in the else branch; setThrowGrenade and
            // setreload set it back.
            if (retract)
            {
                canfire = false;
                canaim = false;
            }
            else
            {
                canfire = true;
            }

            // With an empty clip and no reserve, firing and reloading are disabled and a fire
            // press only plays the dry-fire sound; with reserve left, a reload starts on its own.
            if (currentammo == 0 || currentammo <= 0)
            {
                if (ammo <= 0)
                {
                    canfire = false;
                    canreload = false;

                    if(FireInput)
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

            // A shot needs no reload running and canfire still set after the checks above;
            // otherwise the aim display is hidden.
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

            // The input flags last one frame, so callers must set them again on every frame they
            // want an action.
            FireInput = false;
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;
        }

        public AimHelper aimHelper;
        public RPGHelper rpgHelper;

        /// <summary>
        /// Passes false to each assigned helper; for the RPGHelper this switches the local player's
        /// auto-shoot on.
        /// </summary>
        public void doRetract()
        {
            if (aimHelper)
            {
                aimHelper.MaroVaroAvyo(false);
            }

            if (rpgHelper)
            {
                rpgHelper.MaroVaroAvyo(false);
            }
        }

        /// <summary>
        /// Syncs the reserve into the inventory, hides the aim and stops the legacy animation.
        /// Unless isreloading is set, it shows the loaded rocket, plays the switch sound and
        /// re-enables aiming and firing.
        /// </summary>
        private void onstart()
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
                rocket.gameObject.SetActive(true);
                AudioManager.Instance.PlaySFX("switchweapon", myTransform, 100);
                canaim = true;
                canfire = true;
            }
        }

        public void fire()
        {
            // With authority, a shot is dropped while layer 1 plays the fire or reload state,
            // which ties the firing rate to the animation; without authority this check is
            // skipped.
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if ((_currentAnimtionStateInfo.fullPathHash == trooperFireHash || _currentAnimtionStateInfo.fullPathHash == trooperReloadHash) && HasAuthorityToUse)
            {
                return;
            }
            float rand = Random.Range(-0.05f, -0.01f);
            flashthemuzzleMethod();
            // Reports the shot to the inventory at the spawn point before the local projectile is
            // created.
            inventory.FireWeapon(projectilePos.position, projectilePos.rotation);
            // The loaded rocket stays hidden until setreload or onstart shows it again.
            rocket.gameObject.SetActive(false);
            // The projectile comes from the Bullet pool and is tagged with this player's root,
            // weapon id and damage. Its scale follows the root's x scale, so a root scaled 1.5
            // gives a projectile of 1.5 on every axis.
            rocket spawnedObject = PathologicalGames.PoolManager.Pools["Bullet"].Spawn(projectile, projectilePos.transform.position, projectilePos.transform.rotation).GetComponent<rocket>();
            spawnedObject.owner = myTransform.root.gameObject;
            spawnedObject.sourceWeaponId = weaponProperties.weaponId;
            spawnedObject.damage = weaponProperties.Damage;
            spawnedObject.transform.localScale = Constants.vector3One * myTransform.root.localScale.x;
            AudioManager.Instance.PlaySFX(fireSound, myTransform, 100);
            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, (fireAnimationStateSpeed * fireAnimSpeed) - thirdPersonAnimationSpeedCompensator);
                thirdPersonAnimationController.SetTrigger("Fire");
            }

            // Only the copy with authority starts the automatic reload when the clip runs out.
            currentammo--;
            inventory.CurrentAmmo = currentammo;
            if (currentammo <= 0 && HasAuthorityToUse)
            {
                reload();
            }
        }

        public void reload()
        {
            // With authority, the call is ignored while layer 1 already plays the reload state;
            // canreload and isreloading then keep reloads from overlapping.
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if (_currentAnimtionStateInfo.fullPathHash == trooperReloadHash && HasAuthorityToUse)
            {
                return;
            }
            if (canreload && !isreloading)
            {
                inventory.ReloadWeapon();
                // The wait grows as the state speed drops: a 2 s clip waits 2 s at speed 1 and 2 ×
                // 1.2 = 2.4 s at speed 0.8. CancelWithDestroy ends the coroutine if the GameObject
                // is destroyed.
                Timing.RunCoroutine(setreload((myanimation[reloadAnim.name].length) * (1 + (1 - reloadAnimationStateSpeed))).CancelWithDestroy(gameObject));
                AudioManager.Instance.PlaySFX(reloadSound, myTransform, 100);
                myanimation[reloadAnim.name].speed = reloadAnimationStateSpeed;
                myanimation.Play(reloadAnim.name);
                if (thirdPersonAnimationController != null)
                {
                    thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, reloadAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger("Reload");
                }
            }
        }

        /// <summary>
        /// Shows the muzzle flash at a random roll for 0.05 seconds, then hides it.
        /// </summary>
        private IEnumerator<float> flashthemuzzle()
        {
            muzzle.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0F, 360F));
            muzzle.gameObject.SetActive(true);

            yield return Timing.WaitForSeconds(0.05f);
            muzzle.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the muzzle flash at a random roll; unlike the coroutine, this leaves the flash
        /// visible.
        /// </summary>
        private void flashthemuzzleMethod()
        {
            _tempMuzzleRotation.z = Random.Range(0F, 360F);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            muzzle.gameObject.SetActive(true);
        }

        /// <summary>
        /// Passes true to each assigned helper, which for the RPGHelper switches the local player's
        /// auto-shoot off, then readies the weapon again through onstart.
        /// </summary>
        public void doNormal()
        {
            if (aimHelper)
            {
                aimHelper.MaroVaroAvyo(true);
            }

            if (rpgHelper)
            {
                rpgHelper.MaroVaroAvyo(true);
            }

            onstart();
        }

        /// <summary>
        /// Splits waitTime 40/30/30 and locks climbing and weapon switching for the whole sequence;
        /// the refill is computed from the clip count captured at the start.
        /// </summary>
        private IEnumerator<float> setreload(float waitTime)
        {
            playercontrol.canclimb = false;
            inventory.CanSwitch = false;
            int oldammo = currentammo;
            isreloading = true;
            canaim = false;
            yield return Timing.WaitForSeconds(waitTime * 0.4f);
            leftHandRocket.gameObject.SetActive(true);
            // Because the minimum equals the value, this yields the smaller of the rounds needed
            // and the reserve: a 20-round clip with 5 left needs 15, so a reserve of 30 gives 15
            // and a reserve of 8 gives 8.
            int addition = Mathf.Clamp(clipSize - oldammo, clipSize - oldammo, ammo);
            currentammo += addition;
            inventory.CurrentAmmo = currentammo;
            ammo -= addition;
            inventory.UpdateCurrentWeaponAmmo(ammo);
            // At 70% the rocket is back on the launcher and the left-hand copy is hidden.
            yield return Timing.WaitForSeconds(waitTime * 0.3f);
            rocket.gameObject.SetActive(true);
            leftHandRocket.gameObject.SetActive(false);
            yield return Timing.WaitForSeconds(waitTime * 0.3f);
            isreloading = false;
            canaim = true;
            inventory.CanSwitch = true;
            playercontrol.canclimb = true;
        }

        /// <summary>
        /// For half a second, retract blocks firing and aiming in Update while the grenade thrower
        /// is active and throws. After that the thrower is hidden and aiming is restored.
        /// </summary>
        private IEnumerator<float> setThrowGrenade()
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
        /// Replaces the reserve count and mirrors it to the inventory; the clip is left as it is.
        /// </summary>
        private void pickAmmo(int inventoryAmmo)
        {
            ammo = inventoryAmmo;
            inventory.UpdateCurrentWeaponAmmo(ammo);
        }

        /// <summary>
        /// Moves the spawn point to the given pose before firing; the point keeps that pose
        /// afterwards.
        /// </summary>
        public void fire(Vector3 position, Quaternion rotation)
        {
            projectilePos.position = position;
            projectilePos.rotation = rotation;
            fire();
        }

        public void ThrowGrenade()
        {
            inventory.ThrowGrenade();
            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
        }

        /// <summary>
        /// Gates all of Update and the animation-state checks in fire and reload;
        /// SetPlayerAuthorityStatus sets it per player and InitializePlayerAuthority forces it on.
        /// </summary>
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
        /// Changes only this field; fire reads damage from weaponProperties.Damage, which Awake
        /// copied from this field.
        /// </summary>
        public void UpdateDamage(float damageReceived)
        {
            damage = damageReceived;
        }

        /// <summary>
        /// The new size takes effect at the next reload check and refill; rounds already in the
        /// clip are not adjusted.
        /// </summary>
        public void UpdateClipSize(int clipSizeReceived)
        {
            clipSize = clipSizeReceived;
        }

        /// <summary>
        /// Expects the Animation first, the rocket Transform second and the left-hand handle last.
        /// The handle is reparented under leftHandRocket with position, rotation and scale reset,
        /// so it shows and hides with that object. Other types in the first two slots make the
        /// casts throw.
        /// </summary>
        public void SetReferences(List<Component> references)
        {
            myanimation = (Animation)references[0];
            rocket = (Transform)references[1];
            Transform handleObject = references[references.Count - 1].transform;
            handleObject.SetParent(leftHandRocket, false);
            handleObject.localPosition = Constants.vector3Zero;
            handleObject.localRotation = Constants.quaternionIdentity;
            handleObject.localScale = Constants.vector3One;
        }
        #endregion
    }
}

/*
 * Drives a third-person minigun. Each frame, Update reads four input flags that other code sets.
 * It spins the barrels and servo sound while aiming, fires through the raycast firer and reloads
 * by itself when the clip runs dry, then clears the flags so each input lasts one frame. Fire and
 * reload read layer 1 of the animator and do nothing while a fire or reload state plays there,
 * except on copies without authority. A reload coroutine moves reserve rounds into the clip
 * halfway through and locks aiming, climbing and switching until it ends. Start uses myanimation,
 * so SetReferences must have supplied it by then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;
using Ixnenor.MazeMilitia.Common;

namespace Ixnenor.MazeMilitia.Gameplaycode
{

    public class minigunThirdPerson : MonobehaviorBase, IWeaponFunctions
    {
        public float speed = 1.0f;
        public String fireSound;
        public String servosound;
        public String readySound;
        public String reloadSound;

        public Transform barrels;
        /// <summary>
        /// Target spin rate for the barrels: 600 while aiming and 0 otherwise. Each frame
        /// wantedspeed eases toward it.
        /// </summary>
        private float barrelsrotatespeed;
        private float wantedspeed;
        /// <summary>
        /// Eased toward pitchspeed (1 while aiming, 0.3 otherwise) and applied as the servo sound's
        /// pitch.
        /// </summary>
        private float wantedpitch;
        private float pitchspeed;

        public int ammoToReload = 20;
        public int projectilecount = 1;
        /// <summary>
        /// Update overwrites this every frame with spreadAim or spreadNormal. It only reaches
        /// weaponfirer when onstart copies it.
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
        public AnimationClip hideAnim;

        public GameObject shell;
        public Transform shellPos;
        public float shellejectdelay;

        /// <summary>
        /// Reserve rounds outside the clip. currentammo counts rounds in the clip, and clipSize is
        /// the clip's capacity.
        /// </summary>
        public int ammo = 200;
        public int currentammo = 20;
        public int clipSize = 20;

        public Transform muzzle;

        private float nextshot;
        public float shotinterval = 0.2f;
        public float runXrotation = 20;
        public float runYrotation;

        private bool canaim = true;
        private bool canfire;
        private bool canreload = true;
        private bool retract;
        private bool isreloading;

        public throwgrenade grenadethrower;
        public raycastfire weaponfirer;
        public playercontroller playercontrol;
        public weaponselector inventory;

        private Animation myanimation;
        public ThirdPersonAnimationController thirdPersonAnimationController;
        private AnimatorStateInfo _currentAnimtionStateInfo;
        /// <summary>
        /// fire and reload compare the full path hash of layer 1's current state against these two
        /// hashes.
        /// </summary>
        private int trooperFireHash = Animator.StringToHash("ChestLayer.trooperFire");
        private int trooperReloadHash = Animator.StringToHash("ChestLayer.trooperReload");
        public float fireAnimationStateSpeed = 1.0f;
        public float reloadAnimationStateSpeed = 1.0f;
        /// <summary>
        /// Subtracted from the speeds sent to the animator. With fireAnimationStateSpeed 1 and
        /// fireAnimSpeed 1.1, the fire speed is 1 * 1.1 - 0.1 = 1.0.
        /// </summary>
        public float thirdPersonAnimationSpeedCompensator = 0.1f;

        public Transform gunClipTransform;
        public Transform defaultClipTransform;
        /// <summary>
        /// Delays in seconds, counted from the start of a reload, that are passed to Invoke to swap
        /// the clip visuals.
        /// </summary>
        public float gunClipPositionSetTimeAfterReload;
        public float gunClipPositionResetTimeAfterReload;

        /// <summary>
        /// Set from outside and reset at the end of Update, so a caller has to set them again every
        /// frame.
        /// </summary>
        public bool FireInput { get; set; }
        public bool ReloadInput { get; set; }
        public bool ThrowGrenadeInput { get; set; }
        public bool AimInput { get; set; }

        void Awake()
        {
            // Assumes a WeaponCommonProperties component sits on the same object; it is used here
            // without a null check.
            WeaponCommonProperties thirdPersonWeaponCommonProperties = GetComponent<WeaponCommonProperties>();
            thirdPersonWeaponCommonProperties.SetAmmoCount(currentammo, ammo);
            thirdPersonWeaponCommonProperties.Damage = damage;

            thirdPersonWeaponCommonProperties.RegisterWeaponFunctions(this, false);

            // All four poses start from the local position the weapon has at Awake.
            normalposition = myTransform.localPosition;
            aimposition = normalposition;
            retractPos = normalposition;
            runposition = normalposition;
        }

        void OnDestroy()
        {
            // Detaches UpdateAmmoCount from the ammoCountUpdated event so it isn't called after
            // this object is gone.
            if (GetComponent<WeaponCommonProperties>() != null)
            {
                GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
            }
        }
        
        /// <summary>
        /// Replaces both counts outright, so the clip count is not checked against clipSize here.
        /// </summary>
        public void UpdateAmmoCount(int currentAmmo,int totalAmmo)
        {
            currentammo = currentAmmo;
            ammo = totalAmmo;
        }

        void SetRuntimeAnimatorController()
        {
            if(thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetDefaultRuntimeAnimatorController();
            }
        }

        //this happens when we switch the weapon
        void OnEnable()
        {
            SetRuntimeAnimatorController();
            //show default clip and hide gun clip
            defaultClipTransform.gameObject.SetActive(true);

            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
            }

            // Plays the reload clip, jumps to its last frame and samples it, so the legacy
            // Animation shows the finished-reload pose at once.
            if (myanimation != null)
            {
                myanimation.Play(reloadAnim.name);
                myanimation[reloadAnim.name].normalizedTime = 1;
                myanimation.Sample();
            }
        }

        void OnDisable()
        {
            //hide default clip and gun clip
            defaultClipTransform.gameObject.SetActive(false);

            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
            }

            if(thirdPersonAnimationController != null)
            {
                //reset the animation speed to 1x speed as we switch the weapon
                thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, 1.0f);
                thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, 1.0f);
            }
        }

        void Start()
        {
            //get the starting location of the gun clip to set it correctly when switching the weapon
            if (gunClipTransform != null)
            {
                // Remembered so ResetGunClipPosition can put the clip back after a reload.
                gunclipStartingLocalPosition = gunClipTransform.localPosition;
            }

            startingLocalRotation = myTransform.localEulerAngles;
            // Stops the legacy Animation, then onstart pushes this gun's stats to the shared
            // firer.
            myanimation.Stop();
            onstart();
        }


        void Update()
        {
            // Copies without authority skip all input handling. They act only when fire or reload
            // is called on them directly.
            if (!HasAuthorityToUse)
                return;

            // A manual reload needs a clip that isn't full and at least one reserve round.
            if (ReloadInput && currentammo != clipSize && ammo > 0)
            {
                reload();
            }

            // Needs a grenade and at least one second since the last throw. The timestamp is
            // written before the throw so the next frame is already blocked.
            if (ThrowGrenadeInput && inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1)
            {
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                ThrowGrenade();
            }

            // retract is true during the grenade coroutine and blocks both firing and aiming.
            if (retract)
            {
                canfire = false;
                canaim = false;
            }

            else if (AimInput && canaim)
            {
                // Firing is only possible while aim input arrives in the same frame. At 60 fps the
                // lerp factor is about 0.033, so wantedspeed closes roughly 3% of its gap to the
                // target each frame.
                canfire = true;
                wantedspeed = FastImplementations.Lerp(wantedspeed, barrelsrotatespeed, Time.deltaTime * 2);

                wantedpitch = FastImplementations.Lerp(wantedpitch, pitchspeed, Time.deltaTime * 2);

                barrels.Rotate(barrelrotatedirection * Time.deltaTime * wantedspeed);
                
                inaccuracy = spreadAim;

                // The targets are assigned after the lerp, so the new values take effect from the
                // next frame.
                barrelsrotatespeed = 600;
                pitchspeed = 1;
            }
            else
            {
                // Without aim input the barrels wind down toward 0 and the wider normal spread
                // applies.
                canfire = false;
                wantedspeed = FastImplementations.Lerp(wantedspeed, barrelsrotatespeed, Time.deltaTime * 2);
                wantedpitch = FastImplementations.Lerp(wantedpitch, pitchspeed, Time.deltaTime * 2);
                barrels.Rotate(barrelrotatedirection * Time.deltaTime * wantedspeed);
                inaccuracy = spreadNormal;

                barrelsrotatespeed = 0;
                pitchspeed = 0.3f;
            }

            // The servo sound plays only while the barrels spin at 10 or faster, and it follows
            // the eased pitch. Below that it is stopped.
            if (wantedspeed >= 10)
            {
                AudioManager.Instance.PlaySFXIfNotPlaying(servosound, myTransform, 100f);
                AudioManager.Instance.ChangePitch(servosound, wantedpitch);
            }
            else
            {
                AudioManager.Instance.StopAudio(servosound);
            }

            // An empty clip with no reserve disables firing and reloading, and fire input only
            // gives a dry-fire sound. With reserve left, canreload is set again and a reload
            // starts.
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
                    //autoreload
                    reload();
                }
            }

            // The crosshair shows, and a shot fires, only when firing is allowed and no reload is
            // running.
            if (!isreloading && canfire)
            {
                inventory.ShowAim(true);
                if (FireInput)
                {
                    fire();
                }
            }
            else
            {
                inventory.ShowAim(false);
            }

            // Clearing the flags here keeps one frame's input from firing or reloading again on
            // the next frame.
            FireInput = false;
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;
        }

        public void doRetract()
        {
        }

        /// <summary>
        /// Called from Start and doNormal. It copies this gun's damage, range, force, spread and
        /// projectile count into the shared raycast firer, then resets the selector's ammo and
        /// crosshair.
        /// </summary>
        void onstart()
        {
            weaponfirer.Inaccuracy = inaccuracy;
            weaponfirer.damage = damage;
            weaponfirer.Range = range;
            weaponfirer.force = force;
            weaponfirer.projectilecount = projectilecount;
            inventory.InitCurrentWeaponAmmo(ammo);
            inventory.ShowAim(false);
            myanimation.Stop();

            if (isreloading)
            {
                reload();
            }
            else
            {
                // Without a pending reload, the gun announces itself and aiming is enabled again.
                AudioManager.Instance.PlaySFX(readySound, myTransform, 100f);
                canaim = true;
            }
        }

        public void fire()
        {
            // Because of this gate, the rate of fire on the authoritative copy depends on how long
            // layer 1 stays in trooperFire.
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if ((_currentAnimtionStateInfo.fullPathHash != trooperFireHash && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash) 
                || !HasAuthorityToUse)
            {
                // An empty clip on the authoritative copy turns the shot into a reload. Copies
                // without authority still play the shot.
                if (currentammo <= 0)
                {
                    //this needs to only run locally
                    if (HasAuthorityToUse)
                    {
                        reload();
                        return;
                    }
                }
                //flash the muzzle
                flashthemuzzleMethod();
                weaponfirer.fire();
                AudioManager.Instance.PlaySFX(fireSound, myTransform, 100f);

                if(thirdPersonAnimationController != null)
                {
                    // The animator speed is the fire state speed times fireAnimSpeed minus the
                    // compensator (see the field example).
                    thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, fireAnimationStateSpeed * fireAnimSpeed - thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger("Fire");
                    
                }
                // The selector learns the new clip count right away, so the HUD drops by one per
                // shot.
                currentammo--;
                inventory.CurrentAmmo = currentammo;

                //eject the shell
                    ejectshellMethod();
            }
        }

        public void reload()
        {
            // Uses the same animator gate as fire. In addition, canreload must be true and no
            // reload may already be running.
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if ((_currentAnimtionStateInfo.fullPathHash != trooperFireHash && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash)
                || !HasAuthorityToUse)
            {
                if (canreload && !isreloading)
                {
                    inventory.ReloadWeapon();
                    // The coroutine length is the clip length times (1 + (1 - speed)). A 2 s clip
                    // at speed 0.8 gives 2 * 1.2 = 2.4 s, and speed 1 gives exactly 2 s.
                    Timing.RunCoroutine(setreload(myanimation[reloadAnim.name].length * (1 + (1 - reloadAnimationStateSpeed))).CancelWithDestroy(gameObject));

                    AudioManager.Instance.PlaySFX(reloadSound, myTransform, 100f);

                    myanimation[reloadAnim.name].speed = reloadAnimationStateSpeed;
                    myanimation.Play(reloadAnim.name);

                    if (thirdPersonAnimationController != null)
                    {
                        thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, reloadAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
                        thirdPersonAnimationController.SetTrigger("Reload");
                        // The clip swap is only scheduled when an animation controller is present.
                        Invoke("SetGunClipPosition", gunClipPositionSetTimeAfterReload);
                        Invoke("ResetGunClipPosition", gunClipPositionResetTimeAfterReload);
                    }
                }
            }
        } 

        /// <summary>
        /// Shows the separate gun clip at its reload position in place of the default clip.
        /// </summary>
        void SetGunClipPosition()
        {
            defaultClipTransform.gameObject.SetActive(false);
            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(true);
                gunClipTransform.localPosition = reloadLocalPositionOfGunClip;
            }
        }

        /// <summary>
        /// Reverses SetGunClipPosition and restores the local position recorded in Start.
        /// </summary>
        void ResetGunClipPosition()
        {
            defaultClipTransform.gameObject.SetActive(true);
            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
                gunClipTransform.localPosition = gunclipStartingLocalPosition;
            }
        }

        public void doNormal()
        {
            onstart();
        }


        /// <summary>
        /// Waits, then takes a shell from the Bullet pool and kicks it with a fixed relative force
        /// and torque.
        /// </summary>
        IEnumerator<float> ejectshell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);

            if (HasAuthorityToUse)
            {
                var myshell = PoolManager.Pools["Bullet"].Spawn(
                shell, shellPos.transform.position, shellPos.transform.rotation).gameObject;

                myshell.GetComponent<Rigidbody>().AddRelativeForce(-30, 80, 0);
                myshell.GetComponent<Rigidbody>().AddRelativeTorque(-500, 20, 400);
            }
        }

        /// <summary>
        /// Spawns a shell from the Bullet pool at shellPos with no added force, and only on the
        /// authoritative copy.
        /// </summary>
        private void ejectshellMethod()
        {
            if (HasAuthorityToUse)
            {
                PoolManager.Pools["Bullet"].Spawn(
                shell, shellPos.transform.position, shellPos.transform.rotation);
            }
        }

        /// <summary>
        /// Locks climbing, weapon switching and aiming, and records the clip count before the
        /// reload begins.
        /// </summary>
        IEnumerator<float> setreload(float waitTime)
        {
            playercontrol.canclimb = false;
            inventory.CanSwitch = false;
            int oldammo = currentammo;
            isreloading = true;
            canaim = false;
            float normalizedReloadDuration = 0.5f;
            // Each wait is half of waitTime, so ammo moves exactly at the midpoint of the reload.
            yield return Timing.WaitForSeconds(waitTime* normalizedReloadDuration);

            // This works out to the smaller of the missing rounds and the reserve. With clipSize
            // 20, 5 rounds left and 8 in reserve, 15 exceeds 8, so 8 are added; with 100 in
            // reserve, 15 are added.
            int addition = Mathf.Clamp(clipSize - oldammo, clipSize - oldammo, ammo);

            currentammo += addition;

            inventory.CurrentAmmo = currentammo;

            ammo -= addition;

            inventory.UpdateCurrentWeaponAmmo(ammo);

            // The second half keeps all the locks in place, then releases them together.
            yield return Timing.WaitForSeconds(waitTime* normalizedReloadDuration);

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
            _tempMuzzleRotation.z = UnityEngine.Random.Range(0f, 360f);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            muzzle.gameObject.SetActive(true);
            yield return Timing.WaitForSeconds(0.05f);
            muzzle.gameObject.SetActive(false);
        }
        
        private void flashthemuzzleMethod()
        {
            // Gives the flash a random roll on each shot so repeated flashes look different.
            _tempMuzzleRotation.z = UnityEngine.Random.Range(0f, 360f);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            muzzle.gameObject.SetActive(true);
        }

        /// <summary>
        /// While retract is true, Update blocks aiming and firing during the throw.
        /// </summary>
        IEnumerator<float> setThrowGrenade()
        {
            retract = true;
            grenadethrower.gameObject.SetActive(true);

            if(thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetTrigger("GT");
            }
            
            grenadethrower.throwstuff();

            // Deactivating the gun runs OnDisable, which hides both clips and resets the animator
            // speeds. Reactivating it half a second later runs OnEnable.
            gameObject.SetActive(false);
            yield return Timing.WaitForSeconds(0.5f);
            gameObject.SetActive(true);

            retract = false;
            canaim = true;
            grenadethrower.gameObject.SetActive(false);
        }

        /// <summary>
        /// Replaces the reserve count and reports it to the selector.
        /// </summary>
        void pickAmmo(int inventoryAmmo)
        {
            ammo = inventoryAmmo;

            inventory.UpdateCurrentWeaponAmmo(ammo);
        }

        /// <summary>
        /// The selector handles its grenade bookkeeping first, then the throw sequence starts as a
        /// coroutine.
        /// </summary>
        public void ThrowGrenade()
        {
            inventory.ThrowGrenade();
            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
        }

        /// <summary>
        /// True only on the copy owned by the local player, as set by SetPlayerAuthorityStatus or
        /// InitializePlayerAuthority.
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
        /// Only the local field changes; weaponfirer gets the new value the next time onstart runs.
        /// </summary>
        public void UpdateDamage(float damageReceived)
        {
            damage = damageReceived;
        }

        public void UpdateClipSize(int clipSizeReceived)
        {
            clipSize = clipSizeReceived;
        }

        /// <summary>
        /// The order of the list matters: index 0 is the legacy Animation, 1 is the default clip, 2
        /// is the barrels, and the last entry is the clip object. A wrong type makes a cast throw.
        /// </summary>
        public void SetReferences(List<Component> references)
        {
            myanimation = (Animation)references[0];

            defaultClipTransform = (Transform)references[1];
            
            //get the game object and add the clip on the gun holder
            GameObject gunClipGameObject = references[references.Count - 1].gameObject;
            // Reparents without keeping world position, then zeroes the local pose so the clip
            // sits exactly on gunClipTransform.
            gunClipGameObject.transform.SetParent(gunClipTransform,false);
            gunClipGameObject.transform.localPosition = Constants.vector3Zero;
            gunClipGameObject.transform.localRotation = Constants.quaternionIdentity;

            barrels = (Transform)references[2];
        }
    }
}

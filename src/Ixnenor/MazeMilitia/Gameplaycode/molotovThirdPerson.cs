/*
 * Runs a throwable molotov for a third-person player. Update reads input flags that are set from
 * outside, and fire() starts a throw when bottles remain and no reload is running. fire() triggers
 * the Fire animation and starts throwprojectile. That coroutine lights the lighter, then the
 * bottle, and spawns a pooled molotovcocktail. It then refills the clip from reserve while
 * climbing and weapon switching are blocked. Bottle counts live both here and in the
 * weaponselector inventory, which onstart fetches from the player; Update and the coroutines
 * depend on that reference. Grenades use a separate short coroutine on grenadethrower.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;
using Ixnenor.MazeMilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class molotovThirdPerson : MonobehaviorBase, IWeaponFunctions
    {
        public float normalFOV = 65.0f;
        public float weaponnormalFOV = 32.0f;
        public float speed = 3.0f;
        public string fireSound;
        public AnimationClip emptyAnim;
        public AnimationClip reloadAnim;
        public AnimationClip idleAnim;
        public float idleAnimSpeed = 0.4f;
        public AnimationClip fireAnim;
        public float fireAnimSpeed = 1.1f;

        public GameObject projectile;
        public float throwforce = 200.0f;
        public AnimationClip readyAnim;
        public float reloadWaitTime = 0.3f;
        public AnimationClip hideAnim;
        /// <summary>
        /// ammo is the reserve and currentammo the bottles loaded, with clipSize as the loaded
        /// capacity; Awake hands both counts to WeaponCommonProperties.
        /// </summary>
        public int ammo = 5;
        public int currentammo = 1;
        public int clipSize = 1;

        public Transform lighterparticles;
        public Transform bottleparticles;
        public Camera weaponcamera;
        public float runXrotation = 20.0f;
        public float runYrotation;

        private float nextField;
        private float weaponnextfield;

        /// <summary>
        /// Cleared when reserve and loaded are both empty, or after a throw that leaves no reserve;
        /// only onstart sets it back to true.
        /// </summary>
        private bool canfire = true;
        private bool retract;
        /// <summary>
        /// True for the reload window inside throwprojectile; while set, Update ignores fire input.
        /// </summary>
        private bool isreloading = false;

        public Transform grenadethrower;
        public Transform leftHandMolotov;
        public Transform rightHandMolotov;
        public Transform player;

        /// <summary>
        /// Copied from WeaponCommonProperties in Awake. usageCount is raised in fire and reset in
        /// OnPlayerRespawned.
        /// </summary>
        bool usageLimitApplied = false;
        public int usageLimit;
        public int usageCount = 0;

        private bool useWeapon = true;

        private playercontroller playercontrol;
        private weaponselector inventory;
        private Animation myanimation;
        private ThirdPersonAnimationController thirdPersonAnimationController;
        /// <summary>
        /// Full-path hashes of two ChestLayer states. fire compares the animator's layer 1 state
        /// against them, so a throw is not started while either state is playing.
        /// </summary>
        int trooperFireHash = Animator.StringToHash("ChestLayer.trooperFire");
        int trooperReloadHash = Animator.StringToHash("ChestLayer.trooperReload");
        [Range(0.7f, 1.5f)]
        public float fireAnimationStateSpeed = 1.0f;
        [Range(0.7f, 1.5f)]
        public float reloadAnimationStateSpeed = 1.0f;
        [Range(0.05f, 0.2f)]
        public float thirdPersonAnimationSpeedCompensator = 0.1f;

        AnimatorStateInfo _currentAnimtionStateInfo;

        /// <summary>
        /// The four input flags are read by Update and all cleared at the end of it, but only when
        /// HasAuthorityToUse is true; otherwise Update returns before reading or clearing them.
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
        /// Invoked from throwprojectile just after the bottle is spawned, and only when this
        /// instance has authority.
        /// </summary>
        public Action molotovFired;

        private void OnMolotovFired()
        {
            if (molotovFired != null)
            {
                molotovFired();
            }
        }

        WeaponCommonProperties weaponProperties;

        private void Awake()
        {
            weaponProperties = GetComponent<WeaponCommonProperties>();
            weaponProperties.SetAmmoCount(currentammo, ammo);
            weaponProperties.Damage = weaponProperties.GetDefaultDamage();
            weaponProperties.RegisterWeaponFunctions(this);
            usageLimitApplied = weaponProperties.usageLimitApplied;
            usageLimit = weaponProperties.usageLimit;

            normalposition = myTransform.localPosition;
            retractPos = normalposition;
            runposition = normalposition;
            // Both FOV fields are overwritten from the Camera on weaponcamera's parent, so their
            // inspector values are replaced.
            normalFOV = this.weaponcamera.transform.parent.GetComponent<Camera>().fieldOfView;
            weaponnormalFOV = this.weaponcamera.transform.parent.GetComponent<Camera>().fieldOfView;
            if (player == null)
            {
                // Defaults to the hierarchy root; the playercontroller lookup below and the throw
                // direction both use player.
                player = myTransform.root;
            }
            this.thirdPersonAnimationController = GetComponentInParent<ThirdPersonAnimationController>();
            this.playercontrol = this.player.GetComponent<playercontroller>();
        }

        private void OnDestroy()
        {
            if (GetComponent<WeaponCommonProperties>() != null)
            {
                // Detaches UpdateAmmoCount from ammoCountUpdated if the component is still
                // present.
                GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
            }
        }

        /// <summary>
        /// Overwrites both counts as given; it matches the ammoCountUpdated handler signature.
        /// </summary>
        public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
        {
            this.currentammo = currentAmmo;
            this.ammo = totalAmmo;
        }

        void SetRuntimeAnimatorController()
        {
            if (this.thirdPersonAnimationController != null)
            {
                this.thirdPersonAnimationController.SetDefaultRuntimeAnimatorController();
            }
        }

        private void OnEnable()
        {
            SetRuntimeAnimatorController();

            // Start runs only once, so after a disable and enable the left-hand bottle stays
            // hidden until doNormal runs onstart again.
            leftHandMolotov.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            leftHandMolotov.gameObject.SetActive(false);
        }

        private void Start()
        {
            startingLocalRotation = myTransform.localEulerAngles;
            this.nextField = this.normalFOV;
            this.weaponnextfield = this.weaponnormalFOV;
            onstart();
        }

        private void Update()
        {
            if (!this.HasAuthorityToUse)
            {
                return;
            }

            // A grenade needs a positive inventory count and more than one second since
            // lastGrenade on the timeSinceLevelLoad clock. With lastGrenade at 10.0, the next
            // throw is allowed after 11.0.
            if ((this.ThrowGrenadeInput && (inventory.grenade > 0)) && (Time.timeSinceLevelLoad > (inventory.lastGrenade + 1)))
            {
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                this.ThrowGrenade();
            }

            if (ammo == 0 && currentammo <= 0)
            {
                canfire = false;
                // When nothing is loaded or in reserve, fire input only plays the dry-fire sound,
                // and only if it is not already playing.
                if (FireInput)
                    AudioManager.Instance.PlaySFXIfNotPlaying("dryfire", myTransform, 100.0f);
            }
            else if (FireInput && !isreloading && canfire)
            {
                // Reset on every fire attempt, so the usage-limit check below decides afresh each
                // time.
                useWeapon = true;
                // With a usage limit, each throw that fire() starts is counted there. Once
                // usageCount reaches usageLimit, further fire input is ignored until
                // OnPlayerRespawned resets the count.
                if (usageLimitApplied)
                {
                    if (usageCount >= usageLimit)
                    {
                        useWeapon = false;
                    }
                }

                if (useWeapon)
                {
                    if (idleAnim != null)
                    {
                        myanimation.Stop(idleAnim.name);
                    }

                    fire();
                }
            }
            // Cleared every authorized frame, so held input must be set again each frame to count.
            FireInput = false;
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;
        }

        public void doRetract()
        {
            if (canfire)
            {
            }
            else
            {
                // retract is set only when firing is not possible; otherwise the call does
                // nothing.
                retract = true;
            }
        }

        /// <summary>
        /// Hides both particle objects, fetches the inventory on first use and pushes the reserve
        /// count to it. It also shows the aim and the left-hand bottle, then sets canfire from the
        /// counts.
        /// </summary>
        void onstart()
        {
            retract = false;
            bottleparticles.gameObject.SetActive(false);
            lighterparticles.gameObject.SetActive(false);

            if (this.inventory == null)
            {
                inventory = player.GetComponent<weaponselector>();
            }
            inventory.InitCurrentWeaponAmmo(this.ammo);
            inventory.ShowAim(true);
            leftHandMolotov.gameObject.SetActive(true);

            if (ammo == 0 && currentammo <= 0)
            {
                canfire = false;
            }
            else
            {
                AudioManager.Instance.PlaySFX("switchweapon", myTransform, 100.0f);
                canfire = true;
            }
        }

        public void fire()
        {
            _currentAnimtionStateInfo = this.thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            // Since && binds before ||, this reads as (not fire state and not reload state) or no
            // authority. An instance without authority always throws, whatever its animator is
            // doing.
            if ((_currentAnimtionStateInfo.fullPathHash != trooperFireHash
                && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash
                || !this.HasAuthorityToUse))
            {
                if (usageLimitApplied)
                {
                    // Counted when the throw starts, before the bottle is spawned.
                    usageCount++;
                }
                this.inventory.FireWeapon();
                AudioManager.Instance.PlaySFX(fireSound, myTransform, 100.0f);
                if (thirdPersonAnimationController != null)
                {
                    // Animation speed is fireAnimationStateSpeed times fireAnimSpeed minus the
                    // compensator. With the defaults that is 1.0 × 1.1 − 0.1 = 1.0.
                    thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, fireAnimationStateSpeed * fireAnimSpeed - thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger("Fire");
                }
                // With waitTime 0.9, the lighter burns for 0.27 s and the bottle for 0.306 s
                // before the spawn, and 0.9 s more pass before the hands reset. The coroutine ends
                // if this GameObject is destroyed.
                Timing.RunCoroutine(throwprojectile(0.9f).CancelWithDestroy(this.gameObject));
            }
        }

        public void doNormal()
        {
            onstart();
        }

        #region ThrowGrenade

        /// <summary>
        /// For 0.5 s, the left-hand bottle is hidden and retract is true while grenadethrower
        /// receives "throwstuff"; grenadethrower is active only during that window.
        /// </summary>
        IEnumerator<float> setThrowGrenade()
        {
            retract = true;
            grenadethrower.gameObject.SetActive(true);
            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetTrigger("GT");
            }
            grenadethrower.gameObject.SendMessage("throwstuff");
            leftHandMolotov.gameObject.SetActive(false);
            yield return Timing.WaitForSeconds(0.5f);
            leftHandMolotov.gameObject.SetActive(true);
            retract = false;
            grenadethrower.gameObject.SetActive(false);
        }

        #endregion

        #region APIs

        IEnumerator<float> throwprojectile(float waitTime)
        {
            lighterparticles.gameObject.SetActive(true);

            yield return Timing.WaitForSeconds(waitTime*0.3f);
           
            lighterparticles.gameObject.SetActive(false);
            bottleparticles.gameObject.SetActive(true);

            yield return Timing.WaitForSeconds(waitTime * 0.34f);

            leftHandMolotov.gameObject.SetActive(false);
            // One bottle leaves the clip, and the inventory receives both the loaded and the
            // reserve counts.
            currentammo -= 1;
            this.inventory.CurrentAmmo = currentammo;
            this.inventory.UpdateCurrentWeaponAmmo(ammo);

            // The right-hand mesh stays hidden while the bottle flies. It reappears 0.2 s into a
            // reload, and only if reserve remains.
            rightHandMolotov.GetComponent<MeshRenderer>().enabled = false;
            GameObject bullet = PoolManager.Pools["Bullet"].Spawn(projectile, myTransform.position, myTransform.rotation).gameObject;
            molotovcocktail molotovInstance = bullet.GetComponent<molotovcocktail>();
            molotovInstance.owner = myTransform.root.gameObject;
            molotovInstance.sourceWeaponId = this.weaponProperties.weaponId;
            molotovInstance.GetComponent<molotovcocktail>().damage = weaponProperties.Damage;
            // The pooled instance's velocities are zeroed before AddForce, so the throw starts
            // from rest whatever state the instance had.
            molotovInstance.body.velocity = Constants.vector3Zero;
            molotovInstance.body.angularVelocity = Constants.vector3Zero;
            // Force is in the player's local space. With throwforce 200 it is (0, 50, 200):
            // forward plus a quarter of that upward.
            molotovInstance.body.AddForce(player.transform.TransformVector(0, throwforce/4, throwforce));
            // The projectile's uniform scale follows the root's x scale.
            bullet.transform.localScale = Constants.vector3One * myTransform.root.localScale.x;
            if (this.HasAuthorityToUse)
            {
                this.OnMolotovFired();
            }

            yield return Timing.WaitForSeconds(waitTime);
            leftHandMolotov.gameObject.SetActive(true);
            bottleparticles.gameObject.SetActive(false);

            // Reserve is checked after the full waitTime. With some left, climbing and switching
            // are blocked from 0.2 s into the reload for twice reloadWaitTime, which is 0.6 s with
            // the default.
            if (ammo > 0)
            {
                AudioManager.Instance.PlaySFX("switchweapon", myTransform, 100.0f);
                if (thirdPersonAnimationController != null)
                {
                    thirdPersonAnimationController.SetTrigger("Reload");
                }

                yield return Timing.WaitForSeconds(0.2f);
                rightHandMolotov.GetComponent<MeshRenderer>().enabled = true;

                playercontrol.canclimb = false;
                inventory.CanSwitch = false;
                isreloading = true;

                yield return Timing.WaitForSeconds(this.reloadWaitTime);
                // Loads the bottles the clip lacks, at most what is in reserve. clipSize 1 with
                // ammo 5 leaves 1 loaded and 4 in reserve; clipSize 3 with 1 loaded and ammo 1
                // loads 1 and leaves 0.
                int addition = Mathf.Clamp(this.clipSize - this.currentammo, 0, this.ammo);
                this.currentammo += addition;
                this.inventory.CurrentAmmo = this.currentammo;
                ammo -= addition;
                this.inventory.UpdateCurrentWeaponAmmo(ammo);

                yield return Timing.WaitForSeconds(this.reloadWaitTime);
                isreloading = false;
                inventory.CanSwitch = true;
                playercontrol.canclimb = true;

            }
            else
            {
                // Without reserve, firing stays off until onstart runs again.
                canfire = false;
            }
        }

        void pickAmmo(int inventoryAmmo)
        {
            // Replaces only the reserve count and pushes it to the inventory; the loaded count is
            // untouched.
            this.ammo = inventoryAmmo;
            inventory.UpdateCurrentWeaponAmmo(ammo);
        }

        public void reload()
        {
        }

        /// <summary>
        /// A direct call skips the grenade-count and one-second checks that Update makes.
        /// </summary>
        public void ThrowGrenade()
        {
            inventory.ThrowGrenade ();
            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(this.gameObject));
        }

        #endregion

        /// <summary>
        /// False until InitializePlayerAuthority or SetPlayerAuthorityStatus sets it. It gates
        /// Update, lifts the animator check in fire, and gates molotovFired.
        /// </summary>
        public bool HasAuthorityToUse
        {
            get;
            set;
        }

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

        }

        public void UpdateClipSize(int clipSizeReceived)
        {
            // The new size takes effect at the next reload's clamp; the current loaded count is
            // not changed.
            this.clipSize = clipSizeReceived;
        }

        public void OnPlayerRespawned()
        {
            if (usageLimitApplied)
            {
                // Only affects the count when a usage limit applies.
                usageCount = 0;
            }
        }

        public void SetReferences(List<Component> references)
        {
            // The first element becomes the right-hand bottle, and the last is reparented under
            // the left-hand bottle with an identity local transform. Each one's first child
            // becomes the bottle and lighter particles. The list needs at least one element.
            rightHandMolotov = references[0].transform;
            Transform lightEffect = references[references.Count-1].transform;
            lightEffect.SetParent(leftHandMolotov, false);
            lightEffect.localPosition = Constants.vector3Zero;
            lightEffect.localRotation = Constants.quaternionIdentity;
            lightEffect.localScale = Constants.vector3One;
            lighterparticles = lightEffect.GetChild(0);
            bottleparticles = rightHandMolotov.GetChild(0);
        }
    }
}

/*
 * Drives a third-person shield weapon. Each frame it reads the owning player's one-frame input
 * flags, turns them into reload, grenade, guard and fire actions, then clears them. Firing,
 * reloading and raising the guard need Animator layer 1 to be in the aim state, and lowering the
 * guard needs the guard state. Guard changes go out through inventory.StateChangeTrigger, and
 * TriggerMethod, subscribed to the weapon's stateChangeTrigger event, replays Guard or UnGuard;
 * instances without authority skip the animator-state checks in those paths. Enabling swaps in the
 * shield animator controller after a short delay, disabling restores the saved one, and reloads
 * run as a coroutine that moves ammo halfway through.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class shieldThirdPerson : MonobehaviorBase, IWeaponFunctions
    {
        /// <summary>
        /// Previous frame's guard flag; Update calls doguard only when isguarding differs from it,
        /// then copies isguarding back in at the end of the frame.
        /// </summary>
        private bool lastguarding;
        private bool isguarding;
        private bool isreloading;

        public float speed = 1;
        public string fireSound;
        public string readySound;
        public string reloadSound;
        public int projectilecount = 1;
        /// <summary>
        /// Copied into weaponfirer on every Update, and reset to spreadNormal on every frame that
        /// is not retracted.
        /// </summary>
        float inaccuracy = 0.02f;
        public float spreadNormal = 0.08f;
        public float spreadAim = 0.02f;
        public float force = 500;
        public float damage = 50f;
        public float range;
        public float smoothdamping = 2f;
        public float recoil = 5;
        public AnimationClip fireAnim;
        public float fireAnimSpeed = 1.1f;
        public AnimationClip reloadAnim;
        public AnimationClip readyAnim;
        public AnimationClip guardAnim;
        public AnimationClip unguardAnim;
        public AnimationClip hideAnim;
        public GameObject shell;
        public Transform shellPos;
        public float shellejectdelay;
        /// <summary>
        /// ammo is the reserve, currentammo is what is in the clip, and clipSize is the clip's
        /// capacity used by reload.
        /// </summary>
        public int ammo = 200;
        public int currentammo = 20;
        public int clipSize = 20;

        public Transform muzzle;
        public Camera weaponcamera;
        public Transform recoilCamera;
        public float runXrotation = 20f;
        public float runYrotation;
        public Vector3 runposition = Vector3.zero;

        private bool canaim = true;
        private bool canfire = true;
        private bool canreload = true;
        /// <summary>
        /// Setting this also moves the aim IK. False applies the reload pose at once; true restores
        /// the forward aim after 0.5 seconds. Both happen only when an animation controller is
        /// assigned.
        /// </summary>
        public bool Canaim
        {
            get
            {
                return canaim;
            }
            set
            {
                canaim = value;

                if (thirdPersonAnimationController != null)
                {
                    if (canaim)
                        MonoBehaviourExtension.InvokeActionCancelOnDestroy(this, ResetIkParams, 0.5f);
                    else
                        ChangeIkParameters();
                }
            }
        }

        /// <summary>
        /// True for the 0.5 seconds of a grenade throw; Update then forces fire, aim and guard off.
        /// </summary>
        private bool retract;
        public throwgrenade grenadethrower;

        public raycastfire weaponfirer;
        public playercontroller playercontrol;
        public weaponselector inventory;
        Animation myanimation;

        public ThirdPersonAnimationController thirdPersonAnimationController;
        public RuntimeAnimatorController defaultRuntimeAnimatorController;
        public RuntimeAnimatorController shieldAnimatorController;
        /// <summary>
        /// Compared with fullPathHash of the current state on Animator layer 1 to gate fire,
        /// reload, guard and unguard.
        /// </summary>
        readonly int trooperAimHash = Animator.StringToHash("ChestLayer.trooperAim");
        readonly int trooperShieldGuardHash = Animator.StringToHash("ChestLayer.shieldGuard");
        public Transform shieldInLeftHand;
        AnimatorStateInfo _currentAnimatorStateInfo;

        public Transform spineAimTransform;
        public IKTargetSetter ikTargetSetter;
        public float unShieldAnimationTime = 1f;
        bool _isGrenadeThrowing;

        /// <summary>
        /// Tilted aim axis and spine aim transform used while aiming is disabled, as during a
        /// reload.
        /// </summary>
        private void ChangeIkParameters()
        {
            ikTargetSetter.AssignAimAxis(new Vector3(0.7f, -0.4f, 1f));
            ikTargetSetter.SetAimTransform(spineAimTransform);
        }

        /// <summary>
        /// Returns the IK aim axis to forward and reapplies the default aim parameters.
        /// </summary>
        private void ResetIkParams()
        {
            ikTargetSetter.AssignAimAxis(Constants.vector3Forward);
            ikTargetSetter.SetAimIKParameters();
        }

        // Use this for initialization
        void Awake()
        {
            // Registers with the shared weapon component so ammo, damage and state-change triggers
            // flow through it; TriggerMethod receives remote guard changes.
            WeaponCommonProperties weaponCommonProperties = GetComponent<WeaponCommonProperties>();
            weaponCommonProperties.SetAmmoCount(currentammo, ammo);
            weaponCommonProperties.Damage = damage;
            weaponCommonProperties.RegisterWeaponFunctions(this, false);
            weaponCommonProperties.stateChangeTrigger += TriggerMethod;

            // The normal, retract and run positions all start at the weapon's current local
            // position.
            normalposition = myTransform.localPosition;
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
        /// Overwrites both counts with externally supplied values without any clamping.
        /// </summary>
        public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
        {
            currentammo = currentAmmo;
            ammo = totalAmmo;
        }

        // Use this for initialization
        void Start()
        {
            // Start begins with the guard edge detector in sync, so no guard change fires on the
            // first frame.
            lastguarding = isguarding;
            onstart();
        }

        void GetDefaultRunTimeAnimatorController()
        {
            // Saves whatever override controller is active so OnDisable can put it back after the
            // shield controller is swapped in.
            defaultRuntimeAnimatorController = thirdPersonAnimationController.overrideController;
        }

        void OnEnable()
        {
            // Guard state is cleared on every enable, so a shield re-enabled mid-guard starts
            // lowered.
            lastguarding = false;
            isguarding = false;
            shieldInLeftHand.gameObject.SetActive(true);
            if (_isGrenadeThrowing)
                _isGrenadeThrowing = false;
            // The controller swap is delayed by 0.05 seconds rather than done inside OnEnable.
            MonoBehaviourExtension.InvokeActionCancelOnDestroy(this, ChangeAnimation, 0.05f);
        }

        void ChangeAnimation()
        {
            if (thirdPersonAnimationController != null)
            {
                // Skipping when the shield controller is already active keeps the saved default
                // from being overwritten by the shield controller itself.
                if (thirdPersonAnimationController.animator.runtimeAnimatorController != shieldAnimatorController)
                {
                    GetDefaultRunTimeAnimatorController();
                    thirdPersonAnimationController.SetRuntimeAnimatorController(shieldAnimatorController);
                }
            }
        }

        void OnDisable()
        {
            shieldInLeftHand.gameObject.SetActive(false);
            TriggerUnGuardAnimation();
            // While a grenade throw has set the flag, disabling keeps the shield controller; the
            // flag is only cleared by the next OnEnable.
            if (thirdPersonAnimationController != null && !_isGrenadeThrowing)
            {
                thirdPersonAnimationController.SetRuntimeAnimatorController(defaultRuntimeAnimatorController);
            }
        }

        /// <summary>
        /// The four input properties are set from outside and cleared at the end of each Update, so
        /// each acts as a one-frame pulse.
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
        // Update is called once per frame
        void Update()
        {
            // Instances without authority do nothing per frame; they act only through
            // TriggerMethod and direct calls.
            if (HasAuthorityToUse == false)
                return;

            // A reload is requested only when the clip is not full and reserve ammo remains.
            if (ReloadInput == true)
            {
                if (currentammo != clipSize)
                {
                    if (ammo > 0)
                    {
                        reload();
                    }
                }
            }

            weaponfirer.Inaccuracy = inaccuracy;

            if (ThrowGrenadeInput == true)
            {
                // One-second cooldown shared through the inventory: with lastGrenade at 10.0, the
                // next throw is allowed once timeSinceLevelLoad passes 11.0.
                if (inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1.0f)
                {
                    inventory.lastGrenade = Time.timeSinceLevelLoad;
                    ThrowGrenade();
                }
            }


            // Retracting also writes the canaim field directly, bypassing the Canaim setter and
            // its IK changes.
            if (retract)
            {
                canfire = false;
                canaim = false;
                isguarding = false;
            }
            else
            {
                if (AimInput == true)
                {
                    isguarding = true;
                    canfire = false;
                }
                else
                {
                    isguarding = false;
                    canfire = true;
                }

                inaccuracy = spreadNormal;
            }

            // Edge-triggered: guard or unguard is attempted only on the frame the aim input
            // changes.
            if (isguarding != lastguarding)
                doguard();

            // An empty clip disables firing and plays a dry-fire sound on fire input when the
            // reserve is also empty. Otherwise it starts a reload, which reload itself ignores
            // while one is already running.
            if (currentammo == 0 || currentammo < 0)
            {
                if (ammo <= 0)
                {
                    canfire = false;
                    canreload = false;

                    if (FireInput == true)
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

            // The crosshair is shown only when able to fire and not guarding; fire input outside
            // that state is dropped.
            if (isreloading == false && canfire == true)
            {
                if (isguarding)
                    inventory.ShowAim(false);
                else
                    inventory.ShowAim(true);

                if (FireInput == true)
                    fire();
            }
            else
            {
                inventory.ShowAim(false);
            }

            lastguarding = isguarding;

            #region Input Reset
            // Clearing all inputs here is what makes them per-frame; a caller must set them again
            // every frame to hold them.
            FireInput = false;
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;
            #endregion
        }

        public void doRetract()
        {

        }

        /// <summary>
        /// Pushes the current stats into the shared raycast firer and resets the ammo and crosshair
        /// display; doNormal reruns it.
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

            // If a reload was in progress, it is restarted instead of playing the ready sound.
            if (isreloading == true)
            {
                reload();
            }
            else
            {
                AudioManager.Instance.PlaySFX(readySound, myTransform, 100f);
                canaim = true;
                canfire = true;

                inventory.ShowAim(true);
            }
        }

        public void fire()
        {
            // Shots are allowed only from the aim state on layer 1; without authority the check is
            // skipped so replicated shots always play.
            _currentAnimatorStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if (_currentAnimatorStateInfo.fullPathHash == trooperAimHash || HasAuthorityToUse == false)
            {
                if (currentammo <= 0 && HasAuthorityToUse)
                {
                    reload();
                    return;
                }

                float auxInaccuracy = Random.Range(-0.05f, -0.01f);

                flashthemuzzleMethod();

                weaponfirer.fire();
                AudioManager.Instance.PlaySFX(fireSound, myTransform, 100f);
                myanimation[fireAnim.name].speed = fireAnimSpeed;
                myanimation.Play(fireAnim.name);
                if (thirdPersonAnimationController != null)
                {
                    thirdPersonAnimationController.SetTrigger("Fire");
                }
                // One round per shot, mirrored into the inventory display. Only the authority path
                // stops at zero, so a non-authority copy can count below zero.
                currentammo--;
                inventory.CurrentAmmo = currentammo;
                ejectshellMethod();
            }
        }

        public void reload()
        {
            // Reload uses the same aim-state gate as fire. For a non-authority copy, the canreload
            // and isreloading checks are also bypassed.
            _currentAnimatorStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if (_currentAnimatorStateInfo.fullPathHash == trooperAimHash || HasAuthorityToUse == false)
            {
                if ((canreload == true && isreloading == false) || (HasAuthorityToUse == false))
                {
                    inventory.ReloadWeapon();
                    // The reload coroutine lasts as long as the legacy reload clip, and it is
                    // cancelled if the object is destroyed.
                    Timing.RunCoroutine(setreload(myanimation[reloadAnim.name].length).CancelWithDestroy(gameObject));
                    AudioManager.Instance.PlaySFX(reloadSound, myTransform, 100f);
                    if (thirdPersonAnimationController != null)
                    {
                        thirdPersonAnimationController.SetTrigger("Reload");
                    }
                    myanimation.Play(reloadAnim.name);
                }
            }
        }

        public void doNormal()
        {
            onstart();
        }

        IEnumerator<float> ejectshell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);
            GameObject shellout = PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation).gameObject;
            shellout.GetComponent<Rigidbody>().AddRelativeForce(30, 80, 0);
            shellout.GetComponent<Rigidbody>().AddRelativeTorque(500, 20, 800);
        }

        IEnumerator<float> deactivateShell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);
        }

        void ejectshellMethod()
        {
            if (!HasAuthorityToUse)
                return;
            PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation);
        }

        /// <summary>
        /// Locks climbing, weapon switching and aiming for the whole reload. Ammo is moved only at
        /// the halfway point, so cancelling the coroutine earlier leaves the counts unchanged.
        /// </summary>
        IEnumerator<float> setreload(float waitTime)
        {
            playercontrol.canclimb = false;
            inventory.CanSwitch = false;
            int oldammo = currentammo;
            isreloading = true;
            Canaim = false;
            yield return Timing.WaitForSeconds(waitTime * 0.5f);

            // Since the value equals the minimum, the result is clipSize - oldammo capped by the
            // reserve. With clipSize 20, oldammo 5 and ammo 8, the result is 8, giving 13 in the
            // clip and 0 in reserve.
            int addition = Mathf.Clamp(clipSize - oldammo, clipSize - oldammo, ammo);
            currentammo += addition;
            inventory.CurrentAmmo = currentammo;
            ammo -= addition;
            inventory.UpdateCurrentWeaponAmmo(ammo);
            yield return Timing.WaitForSeconds(waitTime * 0.5f);

            isreloading = false;
            Canaim = true;
            inventory.CanSwitch = true;
            playercontrol.canclimb = true;
        }

        IEnumerator<float> flashthemuzzle()
        {
            muzzle.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f));
            muzzle.gameObject.SetActive(true);
            yield return Timing.WaitForSeconds(0.05f);
            muzzle.gameObject.SetActive(false);
        }

        Vector3 _tempMuzzleRotation = Constants.vector3Zero;
        void flashthemuzzleMethod()
        {
            _tempMuzzleRotation.z = UnityEngine.Random.Range(0f, 360f);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            muzzle.gameObject.SetActive(true);
        }

        /// <summary>
        /// For half a second the weapon is retracted and the shield is hidden while the grenade
        /// thrower runs. Afterwards the shield returns and aiming is re-enabled through the field,
        /// not the property.
        /// </summary>
        IEnumerator<float> setThrowGrenade()
        {
            retract = true;
            grenadethrower.gameObject.SetActive(true);
            _isGrenadeThrowing = true;
            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetTrigger("GT");
            }

            grenadethrower.throwstuff();
            shieldInLeftHand.gameObject.SetActive(false);

            yield return Timing.WaitForSeconds(0.5f);
            shieldInLeftHand.gameObject.SetActive(true);
            retract = false;
            canaim = true;
            grenadethrower.gameObject.SetActive(false);
        }

        /// <summary>
        /// Replaces the reserve count with the inventory's value and echoes it back to the
        /// inventory.
        /// </summary>
        void pickAmmo(int inventoryAmmo)
        {
            ammo = inventoryAmmo;
            inventory.UpdateCurrentWeaponAmmo(ammo);
        }

        /// <summary>
        /// Guard changes are ignored while reloading. Because Update still copies isguarding into
        /// lastguarding, a change made during a reload is dropped rather than retried after it.
        /// </summary>
        void doguard()
        {
            if (isguarding == true)
            {
                if (isreloading == false)
                {
                    Guard();
                }
            }
            else
            {
                if (isreloading == false)
                {
                    UnGuard();
                }
            }
        }

        /// <summary>
        /// Lowering the guard needs the guard state on layer 1. The authority copy broadcasts
        /// "UnShield" before playing the animation locally.
        /// </summary>
        void UnGuard()
        {
            _currentAnimatorStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if (_currentAnimatorStateInfo.fullPathHash == trooperShieldGuardHash || HasAuthorityToUse == false)
            {
                if (HasAuthorityToUse)
                    inventory.StateChangeTrigger("UnShield");
                TriggerUnGuardAnimation();
            }
        }

        /// <summary>
        /// Raises the shield and swings the IK aim axis down and across to cover the body.
        /// </summary>
        void TriggerGuardAnimation()
        {
            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetTrigger("Shield");
            }
            ikTargetSetter.AssignAimAxis(new Vector3(-0.8f, -0.8f, 1f));
        }

        /// <summary>
        /// Also called from OnDisable, so disabling the weapon always fires the unshield trigger
        /// and resets the IK axis to forward.
        /// </summary>
        void TriggerUnGuardAnimation()
        {
            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetTrigger("Unshield");
            }
            ikTargetSetter.AssignAimAxis(Constants.vector3Forward);
        }

        /// <summary>
        /// Guarding is refused, and the flag reset, until the delayed swap to the shield controller
        /// has happened. After a refusal, lastguarding is stored as false, so the next frame with
        /// aim input tries again.
        /// </summary>
        void Guard()
        {
            if (thirdPersonAnimationController.animator.runtimeAnimatorController != shieldAnimatorController)
            {
                isguarding = false;
                return;
            }

            _currentAnimatorStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if (_currentAnimatorStateInfo.fullPathHash == trooperAimHash || HasAuthorityToUse == false)
            {
                TriggerGuardAnimation();
                if (HasAuthorityToUse)
                {
                    inventory.StateChangeTrigger("Shield");
                }
            }
        }

        public void ThrowGrenade()
        {
            inventory.ThrowGrenade();
            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
        }

        /// <summary>
        /// Replays guard changes received from the shared weapon component. Any trigger other than
        /// the two exact strings is ignored.
        /// </summary>
        public void TriggerMethod(string trigger)
        {
            if (trigger.Equals("Shield"))
            {
                Guard();
            }
            else if (trigger.Equals("UnShield"))
            {
                UnGuard();
            }
        }

        #region IWeaponFuncition interface methods
        public bool HasAuthorityToUse { get; set; }

        /// <summary>
        /// True marks the local player's copy, which reads input and broadcasts state; false makes
        /// this a replica driven through TriggerMethod.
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
        /// Expects the legacy Animation as the first reference and the shield as the last. The
        /// shield is parented under the left-hand mount with an identity local transform, and fire
        /// and reload need the Animation to be set first.
        /// </summary>
        public void SetReferences(List<Component> references)
        {
            myanimation = references[0] as Animation;

            //Shield Reference
            var shield = references[references.Count - 1].transform;
            shield.SetParent(shieldInLeftHand, false);
            shield.localPosition = Constants.vector3Zero;
            shield.localRotation = Constants.quaternionIdentity;
            shield.localScale = Constants.vector3One;
        }
        #endregion
    }
}

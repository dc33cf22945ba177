/*
 * Runs a first-person slug weapon, driven by input flags that other code sets each frame. Update
 * eases both camera fields of view toward aim or hip targets and moves the weapon model between
 * rest, aim and retract poses. It then fires through raycastfire, starts reloads or throws
 * grenades. Awake registers the weapon with WeaponCommonProperties, and SetReferences must supply
 * the Animation and transforms before Start runs, because Start calls into the animation.
 * Reloading runs as a Timing coroutine that moves rounds from reserve to clip halfway through the
 * reload clip's length. Every shot, reload and pose change is gated by whether any animation is
 * still playing.
 */
using PathologicalGames;

using MovementEffects;
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The weapon is registered with WeaponCommonProperties as its IWeaponFunctions implementation,
    /// and the ammo and damage values below are pushed there on Awake.
    /// </summary>
    public class slugger : MonobehaviorBase, IWeaponFunctions
    {
        #region Public Fields

        /// <summary>
        /// Target field of view for the main (recoil) camera while aiming, read by Update through
        /// nextField.
        /// </summary>
        public float aimFOV = 45.0f;
        public float normalFOV = 65.0f;
        /// <summary>
        /// Matching hip and aim fields of view for the separate weapon camera.
        /// </summary>
        public float weaponnormalFOV = 32.0f;
        public float weaponaimFOV = 20.0f;
        /// <summary>
        /// Speed in units per second at which the model moves toward the aim or rest position
        /// (Update multiplies it by the frame time).
        /// </summary>
        public float speed = 1.0f;
        public string fireSound;
        public string readySound;
        public string reloadSound;
        public Transform projectile;
        public Transform projectilePos;
        public GameObject shell;
        public Transform shellPos;
        public float shellejectdelay;
        public float smoothdamping = 2.0f;
        public float recoil = 5.0f;
        public AnimationClip fireAnim;
        public float fireAnimSpeed = 1.1f;
        public AnimationClip reloadAnim;
        public AnimationClip readyAnim;
        public AnimationClip hideAnim;
        /// <summary>
        /// Reserve rounds outside the clip; currentammo is the loaded count, capped by clipSize
        /// when reloading.
        /// </summary>
        public int ammo = 200;
        public int currentammo = 20;
        public int clipSize = 20;
        public int projectileCount = 12;
        /// <summary>
        /// Spread value copied to the raycastfire component every frame; Start and Update overwrite
        /// it with spreadNormal or spreadAim.
        /// </summary>
        public float inaccuracy = 0.02f;
        public float spreadAim = 0.02f;
        public float spreadNormal = 0.03f;
        public float range;
        public Transform muzzle;
        public Camera weaponcamera;
        public Transform recoilCamera;
        public float runXrotation = 20.0f;
        public float runYrotation;
        public Vector3 runposition = Vector3.zero;

        /// <summary>
        /// Target fields of view that Update eases the two cameras toward; set from the aim, normal
        /// or retract branch.
        /// </summary>
        private float nextField;
        private float weaponnextfield;
        private bool canaim = true;
        private bool canfire = true;
        private bool canreload = true;
        /// <summary>
        /// True while a grenade throw is in progress; it blocks firing and aiming and moves the
        /// model to retractPos.
        /// </summary>
        private bool retract;
        /// <summary>
        /// Set for the whole setreload coroutine; it stops a second reload from starting and keeps
        /// Update from firing.
        /// </summary>
        private bool isreloading;

        public throwgrenade grenadethrower;

        public float damage;
        public playercontroller playercontrol;
        public weaponselector inventory;
        private Animation myanimation;
        private Camera _currentMainCamera;
        public raycastfire _weaponFirer;

        #endregion Public Fields

        
        /// <summary>
        /// The four input flags are cleared at the end of each authorised Update, so callers must
        /// set them again every frame.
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

        private WeaponCommonProperties weaponProperties;
        
        private void Awake()
        {
            // Damage is pushed from the inspector value only here; UpdateDamage changes just the
            // local field.
            weaponProperties = GetComponent<WeaponCommonProperties>();
            weaponProperties.SetAmmoCount(currentammo, ammo);
            weaponProperties.Damage = this.damage;
            weaponProperties.RegisterWeaponFunctions(this, true);
            // The recoil camera must carry a Camera component; its field of view is the one
            // treated as the main camera.
            _currentMainCamera = this.recoilCamera.GetComponent<Camera>();
        }

        private void OnDestroy()
        {
            // Detaches UpdateAmmoCount from the ammoCountUpdated event if the component is still
            // present during teardown.
            if (GetComponent<WeaponCommonProperties>() != null)
            {
                GetComponent<WeaponCommonProperties>().ammoCountUpdated -= this.UpdateAmmoCount;
            }
        }

        /// <summary>
        /// Matches the ammoCountUpdated handler signature and overwrites both clip and reserve
        /// counts.
        /// </summary>
        public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
        {
            currentammo = currentAmmo;
            ammo = totalAmmo;
        }

        private void OnEnable()
        {
            // Re-reads the current pose so Update's MoveTowards steps start from where the model
            // actually is.
            _tempLocalPosition = myTransform.localPosition;
            if (myanimation != null)
            {
                // Jumping the fire clip to normalizedTime 1 and sampling poses the model at the
                // clip's last frame without playing it. Before SetReferences the animation is
                // null, so this is skipped.
                myanimation.Play(fireAnim.name);
                myanimation[fireAnim.name].normalizedTime = 1.0f;
                myanimation.Sample();
            }
        }

        private void OnDisable() { }

        private void Start()
        {
            nextField = normalFOV;
            weaponnextfield = weaponnormalFOV;
            myanimation.Stop();
            onstart();
            myTransform.localPosition = normalposition;
            // Overrides any inspector value of inaccuracy so the weapon starts with hip-fire
            // spread.
            inaccuracy = spreadNormal;
        }

        private float _step;
        private float _newField;
        private float _newfieldweapon;
        private float _currentField;
        private float _currentFieldWeapon;
        private float _dt;

        private void Update()
        {
            // Non-local copies of the weapon do nothing per frame, and their input flags are not
            // cleared.
            if (!HasAuthorityToUse)
            {
                return;
            }

            // A manual reload is only requested when the clip is not full and reserve rounds
            // remain.
            if (ReloadInput && currentammo != clipSize && ammo > 0)
            {
                reload();
            }

            _dt = Time.deltaTime;
            _step = speed * _dt;
            _currentField = _currentMainCamera.fieldOfView;
            _currentFieldWeapon = weaponcamera.fieldOfView;
            _weaponFirer.inaccuracy = inaccuracy;

            if (((_currentField - nextField) > 0.02f) || ((_currentField - nextField) < 0.02f))
            {
                // The interpolation factor is twice the frame time, for example 0.032 at 0.016 s
                // per frame, so the field of view eases in instead of snapping.
                _newField = FastImplementations.Lerp(_currentField, nextField, _dt * 2);
                _currentMainCamera.fieldOfView = _newField;
            }

            if (((_currentFieldWeapon - weaponnextfield) > 0.02f) || ((_currentFieldWeapon - weaponnextfield) < 0.02f))
            {
                _newfieldweapon = FastImplementations.Lerp(_currentFieldWeapon, weaponnextfield, _dt * 2);
                weaponcamera.fieldOfView = _newfieldweapon;
            }

            // Grenades are throttled to one per second via inventory.lastGrenade, and are refused
            // while the reload clip plays or when none are left.
            if (ThrowGrenadeInput && !myanimation.IsPlaying(reloadAnim.name) && inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1)
            {
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                ThrowGrenade();
            }

            if (retract)
            {
                canfire = false;
                canaim = false;
                if (!FastImplementations.Equal(_tempLocalPosition, retractPos))
                {
                    // Retraction uses a fixed 5 units per second instead of speed.
                    _tempLocalPosition = FastImplementations.MoveTowards(_tempLocalPosition, retractPos, 5f * _dt);
                    myTransform.localPosition = _tempLocalPosition;
                }
                weaponnextfield = weaponnormalFOV;
                nextField = normalFOV;
            }
            else
            {
                canfire = true;
                // canfire is restored every non-retract frame; canaim is restored only by the
                // reload and grenade coroutines.
                wantedrotation = Constants.vector3Zero;

                if (AimInput && canaim)
                {
                    inaccuracy = spreadAim;
                    if (!FastImplementations.Equal(_tempLocalPosition, aimposition))
                    {
                        _tempLocalPosition = FastImplementations.MoveTowards(_tempLocalPosition, aimposition, _step);
                        myTransform.localPosition = _tempLocalPosition;
                    }
                    weaponnextfield = weaponaimFOV;
                    nextField = aimFOV;
                }
                else
                {
                    inaccuracy = spreadNormal;

                    if (!FastImplementations.Equal(_tempLocalPosition, normalposition))
                    {
                        _tempLocalPosition = FastImplementations.MoveTowards(_tempLocalPosition, normalposition, _step);
                        myTransform.localPosition = _tempLocalPosition;
                    }
                    weaponnextfield = weaponnormalFOV;
                    nextField = normalFOV;
                }
            }

            // With an empty clip, reload is requested every frame. Because reload needs no
            // animation playing, it takes effect once the fire clip ends.
            if (currentammo == 0 || currentammo <= 0)
            {
                if (ammo <= 0)
                {
                    canfire = false;
                    // canreload is set back to true only in the branch below, when the clip is
                    // empty and the reserve is not.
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

            if (!isreloading && canfire)
            {
                // The crosshair is hidden while the aim target is active, and also whenever the
                // weapon is reloading or cannot fire.
                if (weaponnextfield == weaponaimFOV)
                {
                    inventory.ShowAim(false);
                }
                else
                {
                    inventory.ShowAim(true);
                }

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
            myanimation.Play(hideAnim.name);
        }

        private void onstart()
        {
            _weaponFirer.Range = range;
            _weaponFirer.projectilecount = projectileCount;
            inventory.InitCurrentWeaponAmmo(ammo);

            inventory.ShowAim(false);
            myanimation.Stop();
            if (isreloading)
            {
                reload();
            }
            else
            {
                AudioManager.Instance.PlaySFX(readySound, myTransform, 100);
                myanimation.Play(readyAnim.name);
                canaim = true;
                canfire = true;
            }
        }

        /// <summary>
        /// Spawns a projectile from the "Bullet" pool at projectilePos and stamps it with the root
        /// owner, weapon id and the damage held in WeaponCommonProperties.
        /// </summary>
        private void FireProjectile()
        {
            rocket _rocket = PoolManager.Pools["Bullet"].Spawn(projectile, projectilePos.transform.position, projectilePos.transform.rotation).GetComponent<rocket>();
            _rocket.owner = myTransform.root.gameObject;
            _rocket.sourceWeaponId = weaponProperties.weaponId;
            _rocket.damage = this.weaponProperties.Damage;
        }

        public void fire()
        {
            // Because any playing clip blocks a shot, the fire clip length divided by
            // fireAnimSpeed sets the rate of fire. Ready, reload and hide clips block shots as
            // well.
            if (!myanimation.isPlaying)
            {
                _weaponFirer.fire();
                flashthemuzzleMethod();
                ejectshellMethod();
                AudioManager.Instance.PlaySFX(fireSound, myTransform, 100);
                AudioManager.Instance.PlaySFX("slugImpact", myTransform, 100);
                myanimation[fireAnim.name].speed = fireAnimSpeed;
                myanimation.Play(fireAnim.name);
                currentammo -= 1;
                // The inventory's ammo display is updated after every shot.
                inventory.CurrentAmmo = currentammo;

                // The reload call here usually does nothing, because the fire clip has just
                // started; Update repeats it until the clip finishes.
                if (currentammo <= 0)
                {
                    reload();
                }
            }
        }

        public void reload()
        {
            if (!myanimation.isPlaying && canreload && !isreloading)
            {
                inventory.ReloadWeapon();
                // The coroutine is sized to the reload clip's length and is cancelled if this
                // GameObject is destroyed.
                Timing.RunCoroutine(setreload(myanimation[reloadAnim.name].length).CancelWithDestroy(gameObject));
                AudioManager.Instance.PlaySFX(reloadSound, myTransform, 100);
                myanimation.Play(reloadAnim.name);
            }
        }

        public void doNormal()
        {
            onstart();
        }

        private IEnumerator<float> setreload(float waitTime)
        {
            // Climbing and weapon switching stay locked for the whole reload.
            playercontrol.canclimb = false;
            inventory.CanSwitch = false;

            int oldammo = this.currentammo;
            isreloading = true;
            canaim = false;

            yield return Timing.WaitForSeconds(waitTime * 0.5f);
            // The clip shortfall is clipSize minus the count at reload start. For example, 20 − 5
            // gives 15, which is passed through FastImplementations.Clamp with the reserve as the
            // third argument before the transfer.
            int addition = FastImplementations.Clamp(clipSize - oldammo, clipSize - oldammo, ammo);
            currentammo += addition;
            inventory.CurrentAmmo = currentammo;
            ammo -= addition;
            inventory.UpdateCurrentWeaponAmmo(ammo);
            // The second half of the wait keeps isreloading set until the reload clip's full
            // length has passed.
            yield return Timing.WaitForSeconds(waitTime * 0.5f);

            isreloading = false;
            canaim = true;
            inventory.CanSwitch = true;
            playercontrol.canclimb = true;
        }

        private IEnumerator<float> ejectshell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);
            GameObject _shellObj = PoolManager.Pools["Bullet"].Spawn(this.shell, shellPos.transform.position, shellPos.transform.rotation).gameObject;
            // Pushes the pooled shell with a fixed relative force of 20, 80, 0 and a torque of 35,
            // 45, 0.
            _shellObj.GetComponent<Rigidbody>().AddRelativeForce(20, 80, 0);
            _shellObj.GetComponent<Rigidbody>().AddRelativeTorque(35, 45, 0);
        }

        private IEnumerator<float> deactivateShell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);
        }

        private IEnumerator<float> flashthemuzzle()
        {
            // Gives each flash a random roll about Z, shows it for 0.05 s, then hides it.
            muzzle.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f));
            muzzle.gameObject.SetActive(true);
            yield return Timing.WaitForSeconds(0.05f);
            muzzle.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shells are spawned only for the weapon's authorised owner.
        /// </summary>
        private void ejectshellMethod()
        {
            if (HasAuthorityToUse)
            {
                PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation);
            }
        }

        private Vector3 _tempMuzzleRotation = Constants.vector3Zero;
        private void flashthemuzzleMethod()
        {
            // The reused vector keeps X and Y at zero and randomises only the roll.
            _tempMuzzleRotation.z = UnityEngine.Random.Range(0f, 360f);
            this.muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            this.muzzle.gameObject.SetActive(true);
        }

        private IEnumerator<float> setThrowGrenade()
        {
            // retract makes Update hold the weapon lowered for 0.5 s while the grenade thrower
            // object is active.
            retract = true;
            grenadethrower.gameObject.SetActive(true);
            grenadethrower.throwstuff();
            yield return Timing.WaitForSeconds(0.5f);
            retract = false;
            canaim = true;
            grenadethrower.gameObject.SetActive(false);
        }

        private void pickAmmo(int inventoryAmmo)
        {
            ammo = inventoryAmmo;
            inventory.UpdateCurrentWeaponAmmo(this.ammo);
        }

        public void ThrowGrenade()
        {
            inventory.ThrowGrenade();
            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
        }

        public bool HasAuthorityToUse { get; set; }

        public void SetPlayerAuthorityStatus(bool isLocal)
        {
            this.HasAuthorityToUse = isLocal;
        }

        public void InitializePlayerAuthority()
        {
            this.HasAuthorityToUse = true;
        }

        public void UpdateDamage(float damageReceived)
        {
            this.damage = damageReceived;
        }

        public void UpdateClipSize(int clipSizeReceived)
        {
            this.clipSize = clipSizeReceived;
        }

        public void SetReferences(List<Component> references)
        {
            // The list order is fixed: Animation, shell position, muzzle, projectile spawn. A list
            // with fewer than four entries or wrong types makes these casts throw.
            myanimation = (Animation)references[0];
            shellPos = (Transform)references[1];
            muzzle = (Transform)references[2];
            projectilePos = (Transform)references[3];
        }
    }
}

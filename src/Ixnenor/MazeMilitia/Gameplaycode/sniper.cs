/*
 * Drives a scoped, magazine-fed weapon for the local player: each frame Update reads the four
 * input flags, eases camera and weapon field of view toward aim or hip targets, moves the weapon
 * model between its rest, aim and retract positions, and then decides whether to reload, fire or
 * dry-fire. Firing, reloading, shell ejection and grenade throws run as MovementEffects coroutines
 * that change ammo counts and the flags (canaim, canfire, isreloading, retract) which later Update
 * calls read. Ammo totals are mirrored into weaponselector and WeaponCommonProperties.
 * SetReferences must supply the animation and transforms before Start, since Start and onstart use
 * myanimation without a null check.
 */
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class sniper : MonobehaviorBase, IWeaponFunctions
    {
        public float aimFOV       = 45;
        public float normalFOV    = 65;
        public float weaponnormalFOV = 32;
        public float weaponaimFOV = 20;
        public float speed;

        public string fireSound;
        public string readySound;
        public string reloadSound;
        /// <summary>
        /// The field of view values are the targets the cameras ease toward: aimFOV and
        /// weaponaimFOV while aiming, normalFOV and weaponnormalFOV otherwise.
        /// </summary>
        public int ammoToReload   = 20;

        //gun behaviour
        public int projectilecount = 1;
        /// <summary>
        /// Handed to weaponfirer every frame; Update overwrites it with spreadAim or spreadNormal,
        /// so values set in the inspector only last until the first frame that passes the authority
        /// check.
        /// </summary>
        public float inaccuracy    = 0.02f;
        public float spreadNormal  = 0.08f;
        public float spreadAim     = 0.02f;
        public float force         = 500;
        public float damage        = 50;
        public float range;
        public float smoothdamping = 2;
        public float recoil        = 5;

        //gun animations
        public AnimationClip fireAnim;

        public float fireAnimSpeed = 1.1f;
        public AnimationClip reloadAnim;
        public AnimationClip readyAnim;
        public AnimationClip ejectshellAnim;
        public AnimationClip hideAnim;

        //gun shell settings
        public GameObject shell;

        public Transform shellPos;
        public float shellejectdelay;

        //ammo
        public int ammo          = 200;

        /// <summary>
        /// Rounds in the magazine, while ammo is the reserve outside it; setreload moves rounds
        /// from ammo into currentammo.
        /// </summary>
        public int currentammo   = 20;

        public int clipSize      = 20;

        public Transform muzzle;

        public Camera weaponcamera;
        public Transform recoilCamera;

        public float runXrotation = 20;
        public float runYrotation;

        /// <summary>
        /// Target fields of view that Update eases the main camera (nextField) and weaponcamera
        /// (weaponnextfield) toward.
        /// </summary>
        private float nextField;
        private float weaponnextfield;

        private bool canaim             = true;
        private bool canfire            = true;
        private bool canreload          = true;

        /// <summary>
        /// Set for 0.5 s by setThrowGrenade; while true, Update blocks aiming and firing and pulls
        /// the weapon toward retractPos.
        /// </summary>
        private bool retract;
        private bool isreloading;

        //explosions with grenade
        public throwgrenade grenadethrower;

        public GameObject scope;

        public GameObject scopeIdle;
        public Camera scopeCamera;

        //link scripts we can use
        public raycastfire weaponfirer;

        public playercontroller playercontrol;

        public weaponselector inventory;

        private Animation myanimation;

        private Camera _currentMainCamera;
        private float _step;
        private float _newField;
        private float _newfieldweapon;
        private float _currentField;
        private float _currentFieldWeapon;
        private float _dt;
        private Material _tempMaterial;

        /// <summary>
        /// Seeds runposition and _tempMuzzleRotation, which this class uses but does not declare.
        /// </summary>
        public sniper()
        {
            runposition         = Vector3.zero;
            _tempMuzzleRotation = Constants.vector3Zero;
        }

        /// <summary>
        /// Input flags are set from outside and cleared at the end of every Update, so a caller
        /// must set them each frame before Update runs for the press to count.
        /// </summary>
        public bool FireInput { get; set; }

        public bool ReloadInput { get; set; }

        public bool ThrowGrenadeInput { get; set; }

        public bool AimInput { get; set; }

        /// <summary>
        /// Pushes the starting magazine and reserve counts to WeaponCommonProperties and registers
        /// this weapon with it. recoilCamera must carry a Camera, because the field of view easing
        /// reads it every frame.
        /// </summary>
        private void Awake()
        {
            WeaponCommonProperties weaponCommonProperties = GetComponent<WeaponCommonProperties>();
            weaponCommonProperties.SetAmmoCount(currentammo, ammo);
            weaponCommonProperties.RegisterWeaponFunctions(this, true);
            _currentMainCamera    = recoilCamera.GetComponent<Camera>();
        }

        /// <summary>
        /// Removes UpdateAmmoCount from ammoCountUpdated when WeaponCommonProperties is still
        /// present, so a destroyed weapon stops receiving ammo updates.
        /// </summary>
        private void OnDestroy()
        {
            if (GetComponent<WeaponCommonProperties>() != null)
            {
                GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
            }
        }

        public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
        {
            currentammo = currentAmmo;
            ammo        = totalAmmo;
        }

        /// <summary>
        /// Records the current local position as the starting point for MoveTowards. Then it jumps
        /// the fire clip to its last frame and samples it, so the model starts in the pose where
        /// the shot has ended and the scope view starts hidden.
        /// </summary>
        private void OnEnable()
        {
            _tempLocalPosition = myTransform.localPosition;

            //set the primary/default animation
            if (myanimation != null)
            {
                myanimation.Play(fireAnim.name);
                myanimation[fireAnim.name].normalizedTime = 1f;
                myanimation.Sample();
            }

            if (scope != null && scopeIdle != null)
            {
                scope.SetActive(false);
                scopeIdle.SetActive(true);
            }
        }

        /// <summary>
        /// Runs after SetReferences has filled myanimation; onstart plays the ready animation
        /// before the weapon snaps to normalposition.
        /// </summary>
        private void Start()
        {
            nextField       = normalFOV;
            weaponnextfield = weaponnormalFOV;
            myanimation.Stop();
            onstart();
            myTransform.localPosition = normalposition;
        }

        private void Update()
        {
            // Players without authority run none of this, so their input, field of view and ammo
            // logic stay idle.
            if (!HasAuthorityToUse)
            {
                return;
            }

            //if R button is pressed and reload is not already in progress
            if (ReloadInput && currentammo != clipSize && ammo > 0)
            {
                reload();
            }

            _dt = Time.deltaTime;

            // Distance MoveTowards may cover this frame when moving between aim and rest
            // positions; retraction uses a fixed 5 units per second instead.
            _step = speed * _dt;

            weaponfirer.Inaccuracy = inaccuracy;
            _currentField          = _currentMainCamera.fieldOfView;
            _currentFieldWeapon    = weaponcamera.fieldOfView;
            if (_currentField - nextField > 0.02f || _currentField - nextField < 0.02f)
            {
                // Eases the field of view toward its target using twice the frame time as the
                // factor, which gives a smooth zoom rather than a jump.
                _newField = FastImplementations.Lerp(_currentField, nextField, _dt * 2);
                _currentMainCamera.fieldOfView = _newField;
            }

            if (_currentFieldWeapon - weaponnextfield > 0.02f ||
                _currentFieldWeapon - weaponnextfield < 0.02f)
            {
                _newfieldweapon = FastImplementations.Lerp(_currentFieldWeapon, weaponnextfield, _dt * 2);
                weaponcamera.fieldOfView = _newfieldweapon;
            }

            // Grenades need one, no reload in progress, and at least one second since the last
            // throw; lastGrenade lives on the inventory, so the cooldown is shared through it.
            if (ThrowGrenadeInput && !isreloading && inventory.grenade > 0 &&
                Time.timeSinceLevelLoad > inventory.lastGrenade + 1f)
            {
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                ThrowGrenade();
            }

            if (retract)
            {
                canfire = false;
                canaim  = false;
                if (!FastImplementations.Equal(_tempLocalPosition, retractPos, 0.0000001f))
                {
                    _tempLocalPosition        = FastImplementations.MoveTowards(_tempLocalPosition,
                        retractPos, 5 * _dt);
                    myTransform.localPosition = _tempLocalPosition;
                }

                // Resetting the targets here makes the zoom ease back out while a grenade is
                // thrown, even when the aim input is held.
                weaponnextfield = weaponnormalFOV;
                nextField       = normalFOV;
            }
            else
            {
                canfire = true;
                wantedrotation = Constants.vector3Zero;
                // canaim is false during reloads and throws, so held aim input falls through to
                // the hip branch, which restores the normal spread and the idle scope.
                if (AimInput && canaim)
                {
                    inaccuracy = spreadAim;
                    if (scope != null && !scope.activeSelf)
                    {
                        scope.SetActive(true);
                        if (scopeIdle != null)
                        {
                            scopeIdle.SetActive(false);
                        }

                        scopeCamera.gameObject.SetActive(true);
                    }

                    if (!FastImplementations.Equal(_tempLocalPosition, aimposition, 0.0000001f))
                    {
                        _tempLocalPosition = FastImplementations.MoveTowards(_tempLocalPosition,
                            aimposition, _step);
                        myTransform.localPosition = _tempLocalPosition;
                    }

                    weaponnextfield = weaponaimFOV;
                    nextField       = aimFOV;
                }
                else
                {
                    inaccuracy = spreadNormal;

                    if (scopeIdle != null && !scopeIdle.activeSelf)
                    {
                        scopeIdle.SetActive(true);
                        if (scope != null)
                        {
                            scope.SetActive(false);
                        }

                        scopeCamera.gameObject.SetActive(false);
                    }

                    if (!FastImplementations.Equal(_tempLocalPosition, normalposition, 0.0000001f))
                    {
                        _tempLocalPosition = FastImplementations.MoveTowards(_tempLocalPosition,
                            normalposition, _step);
                        myTransform.localPosition = _tempLocalPosition;
                    }

                    weaponnextfield = weaponnormalFOV;
                    nextField       = normalFOV;
                }
            }

            //if there is no ammo and ammo in magazine is 0, don't do anything
            if (currentammo == 0 || currentammo <= 0)
            {
                if (ammo <= 0)
                {
                    canfire  = false;
                    canreload = false;
                    if (FireInput)
                    {
                        AudioManager.Instance.PlaySFXIfNotPlaying("dryfire", myTransform);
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
                // ShowAim(true) is only called when the weapon is not targeting its scoped field
                // of view and can fire; it gets false while scoped, reloading or blocked.
                if (weaponnextfield == weaponaimFOV)
                {
                    inventory.ShowAim(false);
                }
                else
                {
                    inventory.ShowAim(true);
                }

                //we use the raycast fire script to fire for us but we determine when we want to fire
                if (FireInput)
                {
                    fire();
                }
            }
            else
            {
                inventory.ShowAim(false);
            }

            //hack to make sure this always resets this every frame
            FireInput         = false;
            ReloadInput       = false;
            ThrowGrenadeInput = false;
            AimInput          = false;
        }

        /// <summary>
        /// Only plays hideAnim; it does not set retract or change any flags.
        /// </summary>
        public void doRetract()
        {
            myanimation.Play(hideAnim.name);
        }

        /// <summary>
        /// Copies the stats to raycastfire, which does the actual hit tests, and resets the
        /// inventory display. damage, range, force and projectilecount reach weaponfirer only here,
        /// so later changes apply on the next onstart or doNormal.
        /// </summary>
        private void onstart()
        {
            //just assign all the values at the start
            weaponfirer.Inaccuracy   = inaccuracy;
            weaponfirer.damage       = damage;
            weaponfirer.Range        = range;
            weaponfirer.force        = force;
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
                AudioManager.Instance.PlaySFX(readySound, myTransform);
                myanimation.Play(readyAnim.name);
                canaim  = true;
                canfire = true;
            }
        }

        /// <summary>
        /// A new shot only starts when no animation is playing, so the fire and shell-eject clip
        /// lengths together set the fastest possible rate of fire.
        /// </summary>
        public void fire()
        {
            if (!myanimation.isPlaying)
            {
                Timing.RunCoroutine(setfire().CancelWithDestroy(gameObject));
            }

            //if there is no more ammo, reload automatically
            if (currentammo <= 0)
            {
                reload();
            }
        }

        /// <summary>
        /// All three checks must pass: no clip playing, reloading allowed, and no reload already
        /// running. Calls made while another clip plays do nothing, and Update retries them on
        /// later frames.
        /// </summary>
        public void reload()
        {
            if (!myanimation.isPlaying && canreload && !isreloading)
            {
                inventory.ReloadWeapon();
                Timing.RunCoroutine(setreload().CancelWithDestroy(gameObject));
                AudioManager.Instance.PlaySFX(reloadSound, myTransform);
                myanimation.Play(reloadAnim.name);
            }
        }

        public void doNormal()
        {
            onstart();
        }

        /// <summary>
        /// With more than one round, a shot plays the fire clip, then the eject clip with the ready
        /// sound, and starts ejectshell. The last round only plays the fire clip and pushes the
        /// model back along z by a random 0.01 to 0.05 units as a kick.
        /// </summary>
        private IEnumerator<float> setfire()
        {
            if (currentammo > 1)
            {
                flashthemuzzleMethod();
                weaponfirer.fire();
                AudioManager.Instance.PlaySFX(fireSound, myTransform);
                var randomZ = Random.Range(-0.05f, -0.01f);
                myanimation.Play(fireAnim.name);
                // The inventory copy is updated right after the decrement so the displayed count
                // matches the magazine.
                currentammo--;
                inventory.CurrentAmmo = currentammo;
                yield return Timing.WaitForSeconds(myanimation[fireAnim.name].length);
                myanimation.Play(ejectshellAnim.name);
                AudioManager.Instance.PlaySFX(readySound, myTransform);
                Timing.RunCoroutine(ejectshell(shellejectdelay).CancelWithDestroy(gameObject));
                yield return Timing.WaitForSeconds(myanimation[ejectshellAnim.name].length);
            }
            else
            {
                if (currentammo <= 1)
                {
                    if (currentammo <= 0)
                    {
                        reload();
                    }

                    flashthemuzzleMethod();
                    weaponfirer.fire();
                    var randomZ = Random.Range(-0.05f, -0.01f);
                    _tempLocalPosition.z += Random.Range(-0.05f, -0.01f);
                    myTransform.localPosition = _tempLocalPosition;
                    AudioManager.Instance.PlaySFX(fireSound, myTransform);
                    myanimation.Play(fireAnim.name);
                    currentammo--;
                    inventory.CurrentAmmo = currentammo;
                    yield return Timing.WaitForSeconds(myanimation[fireAnim.name].length);
                }
            }
        }

        /// <summary>
        /// Waits the given delay, then takes a shell from the "Bullet" pool at shellPos; players
        /// without authority spawn nothing.
        /// </summary>
        private IEnumerator<float> ejectshell(float waitTime)
        {
            if (HasAuthorityToUse)
            {
                yield return Timing.WaitForSeconds(waitTime);

                PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation);
            }
        }

        IEnumerator<float> deactivateShell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);
        }

        /// <summary>
        /// Locks weapon switching, climbing and aiming for the whole clip, then transfers ammo
        /// halfway through the reload clip. Flags are restored only after the clip's second half
        /// and the following eject clip finish.
        /// </summary>
        private IEnumerator<float> setreload()
        {
            inventory.CanSwitch = false;
            isreloading              = true;
            AudioManager.Instance.PlaySFX(reloadSound, myTransform);

            myanimation.Play(reloadAnim.name);
            //while we are reloading set to false so we cannot climb
            playercontrol.canclimb = false;
            var oldammo            = currentammo;
            canaim                 = false;
            yield return Timing.WaitForSeconds(myanimation[reloadAnim.name].length * 0.5f);

            //the ammount of bullets required to refill the magazine
            var addition = Mathf.Clamp(clipSize - oldammo, clipSize - oldammo, ammo);
            currentammo           += addition;
            inventory.CurrentAmmo = currentammo;
            //remove the amount added from ammo
            ammo -= addition;
            inventory.UpdateCurrentWeaponAmmo(ammo);

            yield return Timing.WaitForSeconds(myanimation[reloadAnim.name].length * 0.5f);
            AudioManager.Instance.PlaySFX(readySound, myTransform);
            myanimation.Play(ejectshellAnim.name);

            yield return Timing.WaitForSeconds(myanimation[ejectshellAnim.name].length);
            playercontrol.canclimb = true;
            isreloading       = false;
            canaim            = true;
            inventory.CanSwitch = true;
        }

        /// <summary>
        /// Gives the flash a random roll, shows it for 0.05 s and hides it again.
        /// </summary>
        private IEnumerator<float> flashthemuzzle()
        {
            muzzle.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
            muzzle.gameObject.SetActive(true);
            yield return Timing.WaitForSeconds(0.05f);
            muzzle.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Shows the flash with a random roll but does not hide it again.
        /// </summary>
        private void flashthemuzzleMethod()
        {
            _tempMuzzleRotation.z = Random.Range(0f, 360f);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            muzzle.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Holds retract true for half a second while the grenade thrower is active. Aiming is
        /// re-enabled afterwards only when no reload started in the meantime.
        /// </summary>
        private IEnumerator<float> setThrowGrenade()
        {
            retract = true;
            grenadethrower.gameObject.SetActive(true);
            grenadethrower.throwstuff();
            yield return Timing.WaitForSeconds(0.5f);
            retract = false;
            canaim  = !isreloading;
            grenadethrower.gameObject.SetActive(false);
        }

        /// <summary>
        /// Replaces the reserve count with the inventory's value rather than adding to it.
        /// </summary>
        private void pickAmmo(int inventoryAmmo)
        {
            ammo = inventoryAmmo;
            inventory.UpdateCurrentWeaponAmmo(ammo);
        }

        /// <summary>
        /// Removes the grenade from the inventory first; the coroutine then handles the retract and
        /// the throw itself.
        /// </summary>
        public void ThrowGrenade()
        {
            inventory.ThrowGrenade();
            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
        }

        public bool HasAuthorityToUse { get; set; }

        /// <summary>
        /// Only the local player's copy should get true, since Update returns early without
        /// authority.
        /// </summary>
        public void SetPlayerAuthorityStatus(bool isLocal)
        {
            HasAuthorityToUse = isLocal;
        }

        public void InitializePlayerAuthority()
        {
            HasAuthorityToUse = true;
        }

        /// <summary>
        /// Stores the value only; weaponfirer gets it on the next onstart.
        /// </summary>
        public void UpdateDamage(float damageReceived)
        {
            damage = damageReceived;
        }

        /// <summary>
        /// Changing clipSize affects the next reload's fill amount and the reload allowed check in
        /// Update; currentammo is not trimmed.
        /// </summary>
        public void UpdateClipSize(int clipSizeReceived)
        {
            clipSize = clipSizeReceived;
        }

        /// <summary>
        /// The list order is fixed: animation, shell position, muzzle, scope, scope camera, idle
        /// scope. Entries 3 and 5 may be any component, and their game objects are taken.
        /// </summary>
        public void SetReferences(List<Component> references)
        {
            myanimation = (Animation) references[0];
            shellPos    = (Transform) references[1];
            muzzle      = (Transform) references[2];
            scope       = references[3].gameObject;
            scopeCamera = (Camera) references[4];
            scopeIdle   = references[5].gameObject;
        }
    }
}

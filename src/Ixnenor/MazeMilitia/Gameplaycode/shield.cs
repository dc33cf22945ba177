/*
 * Drives a first-person shield weapon for one player: it reads one-frame input flags, eases both
 * camera fields of view, raises or lowers the shield, fires through a raycastfire component and
 * keeps clip and reserve ammo in step with the weapon selector. Awake registers the component with
 * WeaponCommonProperties, SetReferences supplies the Animation, shell position and muzzle, and
 * Start then plays the ready animation through onstart. Update does its work only while
 * HasAuthorityToUse is true and clears all four input flags at its end, so callers must set them
 * again every frame. Reloads, grenade throws and guard animations run as MEC coroutines that are
 * cancelled when the object is destroyed.
 */
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Guarding (AimInput) and firing exclude each other: while the shield is raised canfire is
    /// false and the crosshair is hidden.
    /// </summary>
    public class shield : MonobehaviorBase, IWeaponFunctions
    {
        /// <summary>
        /// Resting field of view for the main (recoil) camera; Update eases toward it through
        /// nextField.
        /// </summary>
        public float normalFOV = 65.0f;
        public float weaponnormalFOV = 32.0f;
        public float speed = 1.0f;
        /// <summary>
        /// Target field of view that Update blends the main camera toward each frame;
        /// weaponnextfield does the same for weaponcamera.
        /// </summary>
        private float nextField;
        private float weaponnextfield;
        public string fireSound;
        public string readySound;
        public string reloadSound;
        public int projectilecount = 1;
        /// <summary>
        /// Pushed into weaponfirer every frame and set to spreadNormal whenever the weapon is not
        /// retracted.
        /// </summary>
        private float inaccuracy = 0.02f;
        public float spreadNormal = 0.08f;
        public float spreadAim = 0.02f;
        public float force = 500;
        public float damage = 50f;
        public float range;
        public float smoothdamping = 2.0f;
        public float recoil = 5.0f;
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
        public int ammo = 200;
        public int currentammo = 20;
        public int clipSize = 20;
        public Transform muzzle;
        public Camera weaponcamera;
        public Transform recoilCamera;
        public float runXrotation = 20.0f;
        public float runYrotation;
        public Vector3 runposition = Vector3.zero;
        bool canaim = true;
        bool canfire = true;
        bool canreload = true;
        bool retract;
        bool isreloading;
        public throwgrenade grenadethrower;
        bool isguarding;
        /// <summary>
        /// Guard state from the previous frame; comparing it with isguarding makes doguard start
        /// only on a change, not every frame.
        /// </summary>
        bool lastguarding;

        public raycastfire weaponfirer;
        public playercontroller playercontrol;
        public weaponselector inventory;
        private Animation myanimation;
        private Camera _currentMainCamera;
        private float _step, _newField, _newfieldweapon;
        private float _currentField, _currentFieldWeapon;
        private float _dt;
        /// <summary>
        /// Overwrites clip and reserve counts with values from the caller; OnDestroy removes this
        /// method from the ammoCountUpdated event.
        /// </summary>
        public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
        {
            currentammo = currentAmmo;
            ammo = totalAmmo;
        }

        public bool FireInput { get; set; }
        public bool ReloadInput { get; set; }
        public bool ThrowGrenadeInput { get; set; }
        public bool AimInput { get; set; }

        void Awake()
        {
            // Seeds the shared properties with this weapon's ammo and damage before any Update
            // runs.
            WeaponCommonProperties properties = GetComponent<WeaponCommonProperties>();
            properties.SetAmmoCount(currentammo, ammo);
            properties.Damage = damage;
            properties.RegisterWeaponFunctions(this, true);
            // recoilCamera must be assigned and carry a Camera, because Update reads and writes
            // its fieldOfView every frame.
            _currentMainCamera = recoilCamera.GetComponent<Camera>();
        }

        private void OnDestroy()
        {
            // Removing UpdateAmmoCount from ammoCountUpdated keeps the event from calling back
            // into a destroyed component.
            if(this.GetComponent<WeaponCommonProperties>() != null)
            {
                this.GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
            }
        }
        private void OnEnable()
        {
            _tempLocalPosition = myTransform.localPosition;
            lastguarding = false;
            isguarding = false;
            // myanimation is only set by SetReferences, so this is skipped on an enable that comes
            // before the references arrive.
            if (myanimation != null)
            {
                string anim = fireAnim.name;

                if (AimInput)
                {
                    anim = guardAnim.name;
                    isguarding = true;
                }
                else
                {
                    isguarding = false;
                }
                myanimation.Play(anim);
                // Jumping to normalizedTime 1 and sampling shows the clip's last pose at once, so
                // the weapon appears settled (fire pose or raised shield) instead of replaying the
                // clip.
                myanimation[anim].normalizedTime = 1f;
                myanimation.Sample();
            }
        }

        // Use this for initialization
        void Start()
        {
            lastguarding = isguarding;
            nextField = normalFOV;
            weaponnextfield = weaponnormalFOV;
            // myanimation is used here and in onstart without a null check, so SetReferences must
            // run before Start.
            myanimation.Stop();
            onstart();
            myTransform.localPosition = normalposition;
        }

        void Update()
        {
            if (!HasAuthorityToUse) { return; }
            // A reload request is ignored when the clip is already full or the reserve is empty.
            if (ReloadInput && currentammo != clipSize && ammo > 0) { reload(); }
            _dt = Time.deltaTime;
            _step = speed * _dt;
            weaponfirer.Inaccuracy = inaccuracy;
            _currentField = _currentMainCamera.fieldOfView;
            _currentFieldWeapon = weaponcamera.fieldOfView;
            if ((_currentField - nextField > 0.02f) || (_currentField - nextField < 0.02f))
            {
                // Blends by a factor of _dt*2 (about 0.033 at 60 fps), giving a gradual ease
                // rather than a jump to the target.
                _newField = FastImplementations.Lerp(_currentField, nextField, _dt * 2);
                _currentMainCamera.fieldOfView = _newField;
            }

            if ((_currentFieldWeapon - weaponnextfield > 0.02f) || (_currentFieldWeapon - weaponnextfield < 0.02f))
            {
                _newfieldweapon = FastImplementations.Lerp(_currentFieldWeapon, weaponnextfield, _dt * 2);
                weaponcamera.fieldOfView = _newfieldweapon;
            }

            // A throw needs a grenade in inventory, no reload playing and one second since the
            // last throw; with lastGrenade at 10.0 the next throw is allowed only after 11.0.
            if (ThrowGrenadeInput &&
                !myanimation.IsPlaying(reloadAnim.name) &&
                inventory.grenade > 0 &&
                Time.timeSinceLevelLoad > inventory.lastGrenade + 1f)
            {
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                ThrowGrenade();
            }
            // retract is true only during setThrowGrenade's half second; the weapon slides to
            // retractPos at twice the normal step and cannot fire or aim.
            if (retract)
            {
                canfire = false;
                canaim = false;
                if (!FastImplementations.Equal(_tempLocalPosition, retractPos))
                {
                    _tempLocalPosition = FastImplementations.MoveTowards(_tempLocalPosition, retractPos, _step * 2);
                    myTransform.localPosition = _tempLocalPosition;
                }
                weaponnextfield = weaponnormalFOV;
                nextField = normalFOV;
                isguarding = false;
            }
            else
            {
                wantedrotation = Constants.vector3Zero;
                // canaim is false during a reload, so the shield cannot be raised until setreload
                // finishes.
                if (AimInput && canaim)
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
                if (!FastImplementations.Equal(_tempLocalPosition, normalposition))
                {
                    _tempLocalPosition = FastImplementations.MoveTowards(_tempLocalPosition, normalposition, _step);
                    myTransform.localPosition = _tempLocalPosition;
                }
                weaponnextfield = weaponnormalFOV;
                nextField = normalFOV;
            }

            if (isguarding != lastguarding)
            {
                // Runs one guard or unguard animation per change of isguarding.
                Timing.RunCoroutine(doguard().CancelWithDestroy(gameObject));
            }
            if (currentammo == 0 || currentammo <= 0)
            {
                // With an empty clip and no reserve, firing and reloading are disabled and a fire
                // press only plays the dry-fire sound.
                if (ammo <= 0)
                {
                    canfire = false;
                    canreload = false;
                    if (FireInput) { AudioManager.Instance.PlaySFXIfNotPlaying("dryfire", myTransform, 100); }
                }
                else
                {
                    canreload = true;
                    reload();
                }
            }
            if (!isreloading && canfire)
            {
                // The crosshair shows only while the weapon can fire and the shield is down.
                if (isguarding) { inventory.ShowAim(false); } else { inventory.ShowAim(true); }
                if (FireInput) { fire(); }
            }
            else
            {
                inventory.ShowAim(false);
            }
            lastguarding = isguarding;
            // Inputs last one frame; a held button must be reported again before the next Update.
            FireInput = ReloadInput = ThrowGrenadeInput = AimInput = false;
        }


        /// <summary>
        /// Only plays the hide clip; it does not change retract or the ability to fire.
        /// </summary>
        public void doRetract()
        {
            myanimation.Play(hideAnim.name);
        }

        /// <summary>
        /// Copies this weapon's stats into weaponfirer, then either resumes an interrupted reload
        /// or plays the ready sound and clip and re-enables aiming and firing.
        /// </summary>
        void onstart()
        {

            weaponfirer.Inaccuracy = inaccuracy;
            weaponfirer.damage = damage;
            weaponfirer.Range = range;
            weaponfirer.force = force;
            weaponfirer.projectilecount = projectilecount;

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
                    AudioManager.Instance.PlaySFX(readySound, myTransform, 100f);
                    myanimation.Play(readyAnim.name);
                    canaim = true;
                    canfire = true;
                    inventory.ShowAim(true);
                }
            }
        }

        /// <summary>
        /// Fires only when no clip at all is playing, so the shot rate is set by fireAnim's length
        /// over fireAnimSpeed; a 0.5 s clip at 1.1 speed allows about one shot every 0.45 s, and
        /// ready or guard clips block firing too.
        /// </summary>
        public void fire()
        {
            if (!myanimation.isPlaying)
            {
                flashthemuzzleMethod();
                weaponfirer.fire();
                AudioManager.Instance.PlaySFX(fireSound, myTransform, 100);
                myanimation[fireAnim.name].speed = fireAnimSpeed;
                myanimation.Play(fireAnim.name);
                currentammo--;
                inventory.CurrentAmmo = currentammo;
                ejectshellMethod();
                // Firing the last round starts a reload at once, subject to reload's own checks.
                if (currentammo <= 0)
                {
                    reload();
                }
            }
        }

        /// <summary>
        /// Requires no playing clip, canreload set and no reload already running; the reload lasts
        /// exactly the length of reloadAnim, with the ammo moved at its midpoint by setreload.
        /// </summary>
        public void reload()
        {
            if (!myanimation.isPlaying && canreload && !isreloading)
            {
                inventory.ReloadWeapon();
                Timing.RunCoroutine(setreload(myanimation[reloadAnim.name].length).CancelWithDestroy(gameObject));
                AudioManager.Instance.PlaySFX(reloadSound, myTransform, 100f);
                myanimation.Play(reloadAnim.name);
            }
        }

        public void doNormal()
        {
            onstart();
        }
        /// <summary>
        /// Delayed variant of ejectshellMethod that also pushes and spins the spawned shell's
        /// Rigidbody.
        /// </summary>
        IEnumerator<float> ejectshell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);
            GameObject fxclone = PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation).gameObject;
            fxclone.GetComponent<Rigidbody>().AddRelativeForce(30, 80, 0);
            fxclone.GetComponent<Rigidbody>().AddRelativeTorque(500, 20, 800);
        }

        /// <summary>
        /// Spawns a shell from the "Bullet" pool at shellPos, only for the player with authority.
        /// </summary>
        void ejectshellMethod()
        {
            if (!HasAuthorityToUse) { return; }
            PoolManager.Pools["Bullet"].
                Spawn(shell, shellPos.transform.position, shellPos.transform.rotation);
        }

        Vector3 _tempMuzzleRotation = Constants.vector3Zero;
        /// <summary>
        /// A random roll around z makes each flash look different; the cached vector is reused
        /// rather than building a new one per shot.
        /// </summary>
        void flashthemuzzleMethod()
        {
            _tempMuzzleRotation.z = Random.Range(0f, 360f);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            muzzle.gameObject.SetActive(true);
        }

        /// <summary>
        /// Coroutine form that shows the flash for 0.05 s and then hides it.
        /// </summary>
        IEnumerator<float> flashthemuzzle()
        {
            muzzle.transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(0f, 360f));
            muzzle.gameObject.SetActive(true);
            yield return Timing.WaitForSeconds(0.05f);
            muzzle.gameObject.SetActive(false);
        }

        IEnumerator<float> deactivateShell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);
        }
        /// <summary>
        /// Blocks climbing, weapon switching and aiming for the whole reload, and moves ammo
        /// halfway through the reload clip.
        /// </summary>
        IEnumerator<float> setreload(float waitTime)
        {
            playercontrol.canclimb = false;
            inventory.CanSwitch = false;
            int oldammo = currentammo;
            isreloading = true;
            canaim = false;
            yield return Timing.WaitForSeconds(waitTime * .5f);
            // With min equal to the value, the clamp only caps the refill at the reserve: clipSize
            // 20, oldammo 5, ammo 12 gives 15 capped to 12, so the clip becomes 17 and the reserve
            // 0.
            int addition = Mathf.Clamp((clipSize - oldammo), (clipSize - oldammo), ammo);
            currentammo = currentammo + addition;
            inventory.CurrentAmmo = currentammo;
            ammo = ammo - addition;
            inventory.UpdateCurrentWeaponAmmo(ammo);
            yield return Timing.WaitForSeconds(waitTime * .5f);
            isreloading = false;
            canaim = true;
            inventory.CanSwitch = true;
            playercontrol.canclimb = true;
        }
        IEnumerator<float> setThrowGrenade()
        {
            // Keeps the weapon retracted for 0.5 s while the grenade thrower object is active and
            // throws.
            retract = true;
            grenadethrower.gameObject.SetActive(true);
            grenadethrower.throwstuff();
            yield return Timing.WaitForSeconds(.5f);
            retract = false;
            canaim = true;
            grenadethrower.gameObject.SetActive(false);
        }
        /// <summary>
        /// Replaces the reserve count and reports it to the inventory.
        /// </summary>
        private void pickAmmo(int inventoryAmmo)
        {
            ammo = inventoryAmmo;
            inventory.UpdateCurrentWeaponAmmo(ammo);
        }

        /// <summary>
        /// Sends the "Shield" or "UnShield" state change (only with authority) and plays the
        /// matching clip; nothing happens while reloading.
        /// </summary>
        IEnumerator<float> doguard()
        {
            if (isguarding)
            {
                if (!isreloading)
                {
                    if (HasAuthorityToUse)
                    {
                        inventory.StateChangeTrigger("Shield");
                    }
                    myanimation.Play(guardAnim.name);
                    yield return Timing.WaitForSeconds(myanimation[guardAnim.name].length);
                }
            }
            else
            {
                if (!isreloading)
                {
                    if (HasAuthorityToUse)
                    {
                        inventory.StateChangeTrigger("UnShield");
                    }
                    myanimation.Play(unguardAnim.name);
                    yield return Timing.WaitForSeconds(myanimation[unguardAnim.name].length);
                }
            }
        }

        public void ThrowGrenade()
        {
            inventory.ThrowGrenade();
            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
        }

        public bool HasAuthorityToUse { get; set; }
        /// <summary>
        /// isLocal decides whether this copy reacts to input at all, since Update returns at once
        /// without authority.
        /// </summary>
        public void SetPlayerAuthorityStatus(bool isLocal)
        {
            HasAuthorityToUse = isLocal;
        }

        public void InitializePlayerAuthority()
        {
            HasAuthorityToUse = true;
        }

        public void UpdateDamage(float damageReceived) { damage = damageReceived; }
        public void UpdateClipSize(int clipSizeReceived) { clipSize = clipSizeReceived; }

        /// <summary>
        /// The list order is fixed: index 0 must be the Animation, 1 the shell position and 2 the
        /// muzzle, or the casts throw.
        /// </summary>
        public void SetReferences(List<Component> references)
        {
            myanimation = (Animation)references[0];
            shellPos = (Transform)references[1];
            muzzle = (Transform)references[2];
        }
    }

}

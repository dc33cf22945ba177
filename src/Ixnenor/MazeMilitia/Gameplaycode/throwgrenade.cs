/*
 * Throws a grenade for a player. throwstuff hides the held weapons, switches the aim IK to
 * spineAimTransform and starts throwprojectile. After ejectdelay, that coroutine spawns a pooled
 * grenade, pushes it along a tilted direction, then restores the hands, aim and weapon. A local
 * player's direction comes from the current weapon and is also passed to
 * WeaponManager.ThrowGrenade; a remote copy uses lookDirection and spawns at origin.
 * WeaponCommonProperties supplies damage, usage limits and the pre-enable and pre-disable events
 * that bracket each throw.
 */
using MovementEffects;
using PathologicalGames;
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class throwgrenade : MonoBehaviour, IWeaponFunctions
    {
        private float lastLaunch;

        public GameObject projectile;

        public float throwforce = 200f;

        /// <summary>
        /// Degrees the throw direction is turned about the current weapon's right axis before it is
        /// scaled by throwforce.
        /// </summary>
        public float angle = -50f;

        /// <summary>
        /// Seconds between throwstuff and the grenade being spawned.
        /// </summary>
        public float ejectdelay = 1f;

        private bool useWeapon = true;

        public Transform spineAimTransform;
        public Transform leftHandWeapons;
        public Transform rightHandWeapons;
        public PlayerManager player;
        private playercontroller playercontroller;
        private WeaponManager weaponManager;
        [UnityEngine.SerializeField]
        private weaponselector inventory;
        private Animation myanimation;

        public IKTargetSetter ikSetter;
        private Transform _lastAimTransform;

        /// <summary>
        /// Copied from WeaponCommonProperties in Awake; OnPlayerRespawned clears usageCount only
        /// when the limit applies.
        /// </summary>
        private bool usageLimitApplied;
        public int usageLimit;
        public int usageCount;

        /// <summary>
        /// Raised through OnGrenadeThrown after the grenade is spawned, on the authoritative
        /// instance only.
        /// </summary>
        public System.Action grenadeThrown;

        private void OnGrenadeThrown()
        {
            if (grenadeThrown != null)
            {
                grenadeThrown();
            }
        }

        private WeaponCommonProperties weaponProperties;

        /// <summary>
        /// Lets throwstuff call Awake directly while the setup still runs only once.
        /// </summary>
        private bool initialized = false;

        private void Awake()
        {
            if (!initialized)
            {
                // player must be assigned before Awake, as its controller and weapon manager are
                // read without checks.
                weaponProperties = GetComponent<WeaponCommonProperties>();

                weaponProperties.Damage = weaponProperties.GetDefaultDamage();

                usageLimitApplied = weaponProperties.usageLimitApplied;
                usageLimit = weaponProperties.usageLimit;

                playercontroller = player.fpsController;
                weaponManager = player.weaponManager;
                inventory = weaponManager.weaponselector;

                initialized = true;
            }
        }

        public bool FireInput { get; set; }

        public bool ReloadInput { get; set; }

        public bool ThrowGrenadeInput { get; set; }

        public bool AimInput { get; set; }

        public bool HasAuthorityToUse { get; set; }

        /// <summary>
        /// OnPreEnableEvent is called on every call, before the grenade count check. A local
        /// thrower then needs at least one grenade in the inventory, while a remote copy always
        /// throws.
        /// </summary>
        public void throwstuff()
        {
            Awake();
            weaponProperties.OnPreEnableEvent();

            useWeapon = true;

            if (useWeapon)
            {
                grenadeEventRegister.Initialize();

                if (inventory.grenade > 0 || !HasAuthorityToUse)
                {
                    // The previous aim transform is saved so throwprojectile can restore it after
                    // the throw.
                    if (ikSetter != null)
                    {
                        _lastAimTransform = ikSetter.GetCurrentAimTransform();
                        ikSetter.SetAimTransform(spineAimTransform);
                    }

                    // rightHandWeapons is hidden and later shown together with leftHandWeapons, so
                    // it must be set whenever leftHandWeapons is.
                    if (leftHandWeapons != null)
                    {
                        leftHandWeapons.gameObject.SetActive(false);
                        rightHandWeapons.gameObject.SetActive(false);
                    }

                    weaponManager.currentWeapon.gameObject.SetActive(false); // hide the weapon
                    Timing.RunCoroutine(throwprojectile(ejectdelay).CancelWithDestroy(gameObject)); // spawn the grenade and projectile

                    AudioManager.Instance.PlaySFX("Melee", transform, 100);

                    // The legacy throw animation plays only when there are no hand weapon objects.
                    if (leftHandWeapons == null)
                    {
                        myanimation.Play("throwAnim"); // play only if one hand weapon left
                    }
                }
            }
        }

        IEnumerator<float> throwprojectile(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);

            Vector3 forceDirection;
            // With a held weapon, a local player throws along the weapon's forward and a remote
            // copy along lookDirection. Both are then turned by angle and scaled by throwforce.
            if (player.weaponManager.currentWeapon)
            {
                if (player.playerId.IsLocalPlayer())
                {
                    forceDirection = player.weaponManager.currentWeapon.transform.forward;
                    // Receives the spawn point and the direction before it is turned and scaled.
                    weaponManager.ThrowGrenade(transform.position + player.transform.forward, forceDirection);
                }
                else
                {
                    forceDirection = lookDirection;
                }
                
                forceDirection = Quaternion.AngleAxis(angle, player.weaponManager.currentWeapon.transform.right) * forceDirection;
                forceDirection = forceDirection * throwforce;
              
            }
            else
            {
                // Without a weapon, the force is given in the player's space: throwforce 200 gives
                // (0, 100, 200), up and forward.
                forceDirection = player.transform.TransformVector(0, throwforce / 2f, throwforce);
            }

            if (player)
            {
                // The local spawn point is one unit ahead of the thrower along the player's
                // forward; remote copies spawn at origin.
                GameObject grenadeObject = PoolManager.Pools["Bullet"].Spawn(projectile,
                    player.playerId.IsLocalPlayer()
                        ? transform.position + player.transform.forward
                        : origin,
                    transform.rotation).gameObject; //spawn the grenade

                grenade grenadecomponent = grenadeObject.GetComponent<grenade>();
                grenadecomponent.owner = transform.root.gameObject;
                WeaponCommonProperties weaponCommonProperties = GetComponent<WeaponCommonProperties>();
                grenadecomponent.damage = weaponCommonProperties.Damage;
                grenadecomponent.sourceWeaponId = weaponCommonProperties.weaponId;

                Rigidbody rb = grenadeObject.GetComponent<Rigidbody>();

                // Clears motion left on a reused pooled body before the throw force is added.
                rb.angularVelocity = Constants.vector3Zero;
                rb.velocity = Constants.vector3Zero;

                rb.AddForce(forceDirection); //throw the grenade

                // Random spin in the player's space; with throwforce 200 each component lies
                // between −20 and 20.
                rb.AddTorque(player.transform.TransformVector(Random.Range(-throwforce / 10, throwforce / 10), Random.Range(-throwforce / 10, throwforce / 10),
                    Random.Range(-throwforce / 10, throwforce / 10)));

                // Scales the grenade uniformly by the root's x scale.
                grenadeObject.transform.localScale = Constants.vector3One * transform.root.localScale.x;
            }



            if (HasAuthorityToUse)
            {
                OnGrenadeThrown();
            }

            // Hands come back after 0.04 seconds when hand weapon objects exist, otherwise after
            // 0.5 seconds.
            yield return Timing.WaitForSeconds(leftHandWeapons ? 0.04f : 0.5f);

            if (leftHandWeapons != null)
            {
                rightHandWeapons.gameObject.SetActive(true);
                leftHandWeapons.gameObject.SetActive(true);
            }

            if (ikSetter != null)
            {
                ikSetter.SetAimTransform(_lastAimTransform);
            }

            // The held third-person weapon, if there is one, is re-shown. The first-person weapon
            // is re-shown only for the local player.
            if (weaponManager.currentWeapon)
            {
                weaponManager.weaponsThirdPerson[weaponManager.currentWeapon.weaponName].gameObject.SetActive(true);
                if (weaponManager.IsLocalPlayer())
                {
                    weaponManager.weapons[weaponManager.currentWeapon.weaponName].gameObject.SetActive(true);
                }
            }

            // Pairs with the OnPreEnableEvent call in throwstuff.
            weaponProperties.OnPreDisableEvent();
        }

        /// <summary>
        /// These IWeaponFunctions members have no effect here; a throw runs only through
        /// throwstuff.
        /// </summary>
        public void fire()
        {
        }

        public void reload()
        {
        }

        public void ThrowGrenade()
        {
        }

        public void UpdateDamage(float damageReceived)
        {
        }

        public void UpdateClipSize(int clipSizeReceived)
        {
        }

        public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
        {
        }

        public void SetPlayerAuthorityStatus(bool isLocal)
        {
            HasAuthorityToUse = isLocal;
        }

        public void InitializePlayerAuthority()
        {
            HasAuthorityToUse = true;
        }

        public GrenadeEventRegister grenadeEventRegister;
        public void OnPlayerRespawned()
        {
            if (usageLimitApplied)
            {
                usageCount = 0;
            }
        }

        /// <summary>
        /// Only index 0, the Animation that plays throwAnim, is taken.
        /// </summary>
        public void SetReferences(List<Component> references)
        {
            myanimation = (Animation)references[0];
        }

        public void doNormal()
        {
        }

        public void doRetract()
        {
        }
    }
}

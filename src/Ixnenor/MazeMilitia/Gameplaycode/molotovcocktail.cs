/*
 * Runs a thrown molotov taken from the "Bullet" pool. On enable it resets the rigidbody's motion
 * and turns its own colliders into triggers. It explodes either when a trigger touches something
 * whose root object is not the owner, or when Update finds hitpoints at zero or below. Exploding
 * spawns a pooled explosion that carries the owner, weapon id, radius and damage, plays a
 * glass-break sound, spawns the broken model and despawns this object.
 */
using UnityEngine;
using PathologicalGames;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class molotovcocktail : MonoBehaviour
    {
        #region Public Fields

        public Transform explosion;
        public Transform brokenmodel;
        public GameObject owner;
        public byte sourceWeaponId;
        public Rigidbody body;
        #endregion

        #region Private Fields
        public float waitTime = 2f;
        /// <summary>
        /// Damage lowers this value, and the next Update explodes once it reaches zero: for
        /// example, a 60-point hit leaves 50 - 60 = -10.
        /// </summary>
        public float hitpoints = 50;
        public float radiusOfEffect = 15f;
        public float damage = 150f;
        #endregion

        #region Unity Callbacks
        void Awake()
        {
            body = GetComponent<Rigidbody>();
        }

        void OnEnable()
        {
            // Pooled instances are reused, so velocity from an earlier throw is cleared here.
            if (body)
            {
                body.isKinematic = false;
                body.angularVelocity = Constants.vector3Zero;
                body.velocity = Constants.vector3Zero;
            }
            EnableTrigger(true);
        }

        private void Update()
        {
            if (hitpoints <= 0f)
                explode();
        }

        private void explode()
        {
            // The blast's radius and damage are copied from this projectile's fields.
            explosionForce exp = PoolManager.Pools["Bullet"].Spawn(explosion, transform.position, transform.rotation).GetComponent<explosionForce>();
            exp.owner = owner;
            exp.sourceWeaponId = sourceWeaponId;
            exp.radius = radiusOfEffect;
            exp.damage = damage;
            AudioManager.Instance.PlaySFX("glassbreak", transform, 100f);
            PoolManager.Pools["Bullet"].Spawn(brokenmodel, transform.position, transform.rotation);

            // Despawning returns this object to the pool, and OnEnable resets it when it is
            // spawned again.
            PoolManager.Pools["Bullet"].Despawn(transform);
        }

        private void OnTriggerEnter(Collider collision)
        {
            // Compares root objects, so no collider anywhere in the owner's hierarchy sets it off.
            if (collision.transform.root.gameObject != owner)
            {
                explode();
                // After exploding, the colliders stop being triggers and the body becomes
                // kinematic, and both stay that way until OnEnable restores them.
                EnableTrigger(false);
                Rigidbody body = GetComponent<Rigidbody>();
                if (body)
                    body.isKinematic = true;
            }
        }
        #endregion
        #region Private Methods

        //Private mehtods
        private void EnableTrigger(bool enable)
        {
            // Only colliders on this object itself are changed, not those on its children.
            Collider[] colliderArr = GetComponents<Collider>();
            for (int i = 0; i < colliderArr.Length; ++i)
            {
                colliderArr[i].isTrigger = enable;
            }
        }


        /// <summary>
        /// Reduces the cocktail's hit points by the given damage.
        /// </summary>
        /// <param name="damage">Amount of hit points to remove.</param>
        private void Damage(float damage)
        {
            // The value is not clamped, so it can go below zero, and Update still treats that as
            // destroyed.
            hitpoints -= damage;
        }
        #endregion
    }
}

using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// An explosion, spawned from the pool "Bullet" where a projectile went off. In the frame after
    /// its owner and values are set, every player within radius gets damage falling off with
    /// distance (full at the centre, none at the edge), credited to the owner, once whatever its
    /// colliders, and loose rigidbodies are pushed away; after lifetime seconds it goes back to the pool.
    /// </summary>
    public class explosionForce : MonoBehaviour
    {
        public GameObject owner;
        public byte sourceWeaponId;
        public float radius = 10f;
        public float damage = 100f;
        public float force = 1000f;
        public float lifetime = 2f;

        private bool _pending;
        private float _spawnedAt;

        private void OnEnable()
        {
            _pending = true;
            _spawnedAt = Time.time;
        }

        private void Update()
        {
            if (_pending)
            {
                _pending = false;
                Explode();
            }
            else if (Time.time - _spawnedAt >= lifetime)
            {
                PoolManager.Pools["Bullet"].Despawn(transform);
            }
        }

        private void Explode()
        {
            HashSet<Object> struck = new HashSet<Object>();
            foreach (Collider hit in Physics.OverlapSphere(transform.position, radius))
            {
                PlayerHealth health = hit.GetComponentInParent<PlayerHealth>();
                Rigidbody body = hit.GetComponentInParent<Rigidbody>();
                float distance = Vector3.Distance(transform.position, hit.ClosestPoint(transform.position));
                if (health != null)
                {
                    if (!struck.Add(health))
                    {
                        continue;
                    }
                    health.Damage(new DamageParameters
                    {
                        damage = damage * Mathf.Clamp01(1f - distance / radius),
                        originalSource = owner != null ? owner.transform : null,
                        sourceWeaponId = sourceWeaponId,
                        damageType = DamageParameters.DamageType.bullet
                    });
                }
                else if (body != null && !body.isKinematic && struck.Add(body))
                {
                    body.AddForce((hit.transform.position - transform.position).normalized * force);
                }
            }
        }
    }
}

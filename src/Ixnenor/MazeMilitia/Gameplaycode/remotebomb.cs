/*
 * Detonates a bomb on request: after a delay it spawns a pooled explosion carrying its owner,
 * weapon id, radius and damage, then despawns itself to the "Bullet" pool.
 */
using UnityEngine;
using MovementEffects;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class remotebomb : MonoBehaviour
    {
        public Transform explosion;
        public GameObject owner;
        public byte sourceWeaponId;
        public float waitdetonate = 0.8f;
        public float radiusOfEffect = 10f;
        public float damage = 150f;

        public void detonate()
        {
            // The coroutine is tied to this object, so destroying it before the delay ends cancels
            // the explosion.
            Timing.RunCoroutine(explode(waitdetonate).CancelWithDestroy(this.gameObject));
        }

        IEnumerator<float> explode(float waittime)
        {
            yield return Timing.WaitForSeconds(waittime);
            // The explosion prefab needs an explosionForce component, or the assignments below
            // fail.
            explosionForce expforce = PoolManager.Pools["Bullet"].Spawn(explosion, transform.position, transform.rotation).GetComponent<explosionForce>();
            expforce.owner = owner;
            expforce.sourceWeaponId = sourceWeaponId;
            expforce.radius = radiusOfEffect;
            expforce.damage = damage;
            // Runs only after the explosion has been set up.
            PoolManager.Pools["Bullet"].Despawn(transform);
        }
    }
}

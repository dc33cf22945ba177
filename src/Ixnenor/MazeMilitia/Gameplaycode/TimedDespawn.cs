/*
 * Returns this object to its pool once delayTime seconds of scaled time have passed since it was
 * last enabled.
 */
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {
/// <summary>
/// Despawn object after time.
/// </summary>
    public class TimedDespawn : MonobehaviorBase
{
    [SerializeField]
    public float delayTime = 4f;
    public string poolName = Constants.BulletPoolName;

    private CoroutineHandle despawnCoroutine;
    private float elapsed;

    private void DespawnAfterTimeMethod()
    {
        // The pool is looked up by name on every despawn. poolName defaults to the bullet pool.
        PoolManager.Pools[poolName].Despawn(myTransform);
    }

    private void OnEnable()
    {
        // Resetting here restarts the countdown each time a pooled object is reused.
        elapsed = 0;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= delayTime)
        {
            DespawnAfterTimeMethod();
        }
    }

    private IEnumerator<float> DespawnAfterTime(float delayTime)
    {
        yield return Timing.WaitForSeconds(delayTime);
    }
}
}

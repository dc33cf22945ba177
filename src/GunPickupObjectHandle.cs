/*
 * Hides its GameObject onTimeValue seconds after each enable, using a MovementEffects coroutine
 * that is restarted on enable and killed on disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class GunPickupObjectHandle : MonoBehaviour
{
    private MovementEffects.CoroutineHandle gunPickupCoroutine;
    public float onTimeValue = 5f;
    private void OnEnable()
    {
        // Stops any earlier timer first, so re-enabling never leaves two countdowns running.
        Timing.KillCoroutines(gunPickupCoroutine);
        gunPickupCoroutine = Timing.RunCoroutine(GunPickUpTimer());
    }

    private void OnDisable()
    {
        Timing.KillCoroutines(gunPickupCoroutine);
    }

    private IEnumerator<float> GunPickUpTimer()
    {
        yield return Timing.WaitForSeconds(onTimeValue);
        gameObject.SetActive(false);
    }
}

/*
 * Deactivates its object once timeToDisable seconds of frame time have built up since it was last
 * enabled.
 */
using UnityEngine;

public class MuzzleControl : MonoBehaviour
{
    public float timeToDisable = 0.05f;
    private float elapsed;

    void OnEnable()
    {
        elapsed = 0.0f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= this.timeToDisable)
            gameObject.SetActive(false);
    }
}

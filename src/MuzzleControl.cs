using UnityEngine;

/// <summary>
/// Hides this object timeToDisable seconds after each enable.
/// </summary>
public class MuzzleControl : MonoBehaviour
{
    public float timeToDisable = 0.05f;
    private float t;

    void OnEnable()
    {
        t = 0.0f;
    }

    void Update()
    {
        t += Time.deltaTime;
        if (t >= this.timeToDisable)
            gameObject.SetActive(false);
    }
}

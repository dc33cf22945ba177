// Stand-in for LeanTween: the eases the game names, each a real easing curve.
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeInSine,
    easeInBack,
    easeOutBack
}

static class LeanTweenEase
{
    const float Overshoot = 1.70158f;

    /// <summary>The eased progress for a linear progress t from 0 to 1; the back eases leave 0..1 on the way.</summary>
    internal static float Apply(LeanTweenType ease, float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutQuad:
                return t * (2f - t);
            case LeanTweenType.easeInSine:
                return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
            case LeanTweenType.easeInBack:
                return t * t * ((Overshoot + 1f) * t - Overshoot);
            case LeanTweenType.easeOutBack:
                float u = t - 1f;
                return u * u * ((Overshoot + 1f) * u + Overshoot) + 1f;
            default:
                return t;
        }
    }
}

// Stand-in for LeanTween: one running tween, set up by chained calls.
using System;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal float duration;
    internal float delay;
    internal float passed;
    internal bool started, paused, finished;
    internal int createdFrame;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action begin;
    internal Func<float, float> apply;
    internal Action onStart, onComplete;
    internal Action<float> onUpdate;

    /// <summary>The number LeanTween.pause, resume and cancel take; never given to another tween.</summary>
    public int uniqueId { get; internal set; }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    /// <summary>Waits that many seconds before the tween starts (and reads its starting value).</summary>
    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    /// <summary>Called once, in the frame the tween starts, before its first change.</summary>
    public LTDescr setOnStart(Action onStart)
    {
        this.onStart = onStart;
        return this;
    }

    /// <summary>Called each frame after the change: with the value for LeanTween.value, else with the eased progress.</summary>
    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    /// <summary>Called once when the tween reaches its end (not when it is cancelled).</summary>
    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

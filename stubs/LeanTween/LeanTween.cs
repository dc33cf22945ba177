// Stand-in for LeanTween: tweens that change a transform, a UI alpha or a number each frame, on game time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each tween starts in the frame after the one it was made in (after its delay), reading its starting value then,
/// and moves on by Time.deltaTime in every frame after Update. A tween whose object is destroyed is dropped.
/// </summary>
public static class LeanTween
{
    // Float sums of 1/30 s drift; a tween this close to its end counts as done.
    const float Tolerance = 0.0001f;

    static readonly List<LTDescr> _tweens = new List<LTDescr>();
    static int _nextId;

    static LeanTween()
    {
        Engine.AfterUpdate += Tick;
        Engine.Resetting += () => _tweens.Clear();
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = t.localScale, e =>
        {
            t.localScale = Vector3.LerpUnclamped(from, to, e);
            return e;
        });
    }

    /// <summary>Fades the UI graphics on that rect and under it to the alpha given.</summary>
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        Graphic[] graphics = new Graphic[0];
        float[] from = new float[0];
        return Add(rectTrans.gameObject, time, () =>
        {
            graphics = rectTrans.GetComponentsInChildren<Graphic>(true);
            from = new float[graphics.Length];
            for (int i = 0; i < graphics.Length; i++) from[i] = graphics[i].color.a;
        }, e =>
        {
            for (int i = 0; i < graphics.Length; i++)
            {
                if (graphics[i] == null) continue;
                Color c = graphics[i].color;
                c.a = from[i] + (to - from[i]) * e;
                graphics[i].color = c;
            }
            return e;
        });
    }

    /// <summary>Fades a canvas group's alpha to the value given.</summary>
    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        float from = 0f;
        return Add(canvasGroup.gameObject, time, () => from = canvasGroup.alpha, e =>
        {
            canvasGroup.alpha = from + (to - from) * e;
            return e;
        });
    }

    /// <summary>Moves the object's world position to the point given.</summary>
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Vector(gameObject, to, time, () => t.position, v => t.position = v);
    }

    /// <summary>Moves the object's world position along the curve, from its start to its end.</summary>
    public static LTDescr move(GameObject gameObject, LTSpline to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => { }, e =>
        {
            t.position = to.Point(e);
            return e;
        });
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Vector(gameObject, to, time, () => t.localPosition, v => t.localPosition = v);
    }

    /// <summary>Moves only the y of the local position.</summary>
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = 0f;
        return Add(gameObject, time, () => from = t.localPosition.y, e =>
        {
            Vector3 p = t.localPosition;
            p.y = from + (to - from) * e;
            t.localPosition = p;
            return e;
        });
    }

    /// <summary>Turns the world euler angles from their current values to those given, each angle on its own.</summary>
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Vector(gameObject, to, time, () => t.eulerAngles, v => t.eulerAngles = v);
    }

    /// <summary>Turns the local euler angles from their current values to those given, each angle on its own.</summary>
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Vector(gameObject, to, time, () => t.localEulerAngles, v => t.localEulerAngles = v);
    }

    /// <summary>Turns the object by that many degrees about an axis of its own, adding to whatever else turns it.</summary>
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Transform t = gameObject.transform;
        float done = 0f;
        return Add(gameObject, time, () => done = 0f, e =>
        {
            float angle = add * e;
            t.localRotation = t.localRotation * Quaternion.AngleAxis(angle - done, axis);
            done = angle;
            return e;
        });
    }

    /// <summary>A number from one value to another; setOnUpdate receives it each frame.</summary>
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, time, () => { }, e => from + (to - from) * e);
    }

    /// <summary>A number from one value to another, handed to the callback each frame.</summary>
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, () => { }, e => from + (to - from) * e).setOnUpdate(callOnUpdate);
    }

    /// <summary>Holds the tween where it is until resume.</summary>
    public static void pause(int uniqueId)
    {
        LTDescr d = Find(uniqueId);
        if (d != null) d.paused = true;
    }

    public static void resume(int uniqueId)
    {
        LTDescr d = Find(uniqueId);
        if (d != null) d.paused = false;
    }

    /// <summary>Stops the tween where it is; its complete callback is not called.</summary>
    public static void cancel(int uniqueId)
    {
        LTDescr d = Find(uniqueId);
        if (d == null) return;
        d.finished = true;
        _tweens.Remove(d);
    }

    static LTDescr Vector(GameObject gameObject, Vector3 to, float time, Func<Vector3> get, Action<Vector3> set)
    {
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = get(), e =>
        {
            set(Vector3.LerpUnclamped(from, to, e));
            return e;
        });
    }

    static LTDescr Find(int uniqueId)
    {
        foreach (LTDescr d in _tweens) if (d.uniqueId == uniqueId) return d;
        return null;
    }

    static LTDescr Add(GameObject target, float time, Action begin, Func<float, float> apply)
    {
        LTDescr d = new LTDescr
        {
            uniqueId = ++_nextId,
            target = target,
            duration = time,
            begin = begin,
            apply = apply,
            createdFrame = Time.frameCount
        };
        _tweens.Add(d);
        return d;
    }

    static void Tick()
    {
        foreach (LTDescr d in _tweens.ToArray())
        {
            if (d.finished) continue;
            if (d.target == null)
            {
                d.finished = true;
                _tweens.Remove(d);
                continue;
            }
            if (d.paused || d.createdFrame >= Time.frameCount) continue;
            float dt = Time.deltaTime;
            if (d.delay > 0f)
            {
                d.delay -= dt;
                if (d.delay > Tolerance) continue;
                dt = Mathf.Max(0f, -d.delay);
                d.delay = 0f;
            }
            if (!d.started)
            {
                d.started = true;
                Run(d.begin);
                Run(d.onStart);
                if (d.finished || d.target == null) continue;
            }
            d.passed += dt;
            bool end = d.passed >= d.duration - Tolerance;
            float linear = end ? 1f : Mathf.Clamp01(d.passed / d.duration);
            float current = 0f;
            Run(() => current = d.apply(LeanTweenEase.Apply(d.ease, linear)));
            if (d.onUpdate != null) Run(() => d.onUpdate(current));
            if (!end || d.finished) continue;
            d.finished = true;
            _tweens.Remove(d);
            Run(d.onComplete);
        }
    }

    /// <summary>Runs a callback as Unity would: an exception is logged and the frame goes on.</summary>
    static void Run(Action call)
    {
        if (call == null) return;
        try { call(); }
        catch (Exception e) { Debug.LogException(e); }
    }
}

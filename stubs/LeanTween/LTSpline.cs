// Stand-in for LeanTween: a curved path through points, for moving an object along it.
using System;
using UnityEngine;

/// <summary>
/// A Catmull-Rom curve. The first and last points only shape the ends: the curve runs from the second point to the
/// one before last, through every point between. With fewer than four points the ends are doubled, so the curve
/// runs through all of them. Progress along it goes by length, so an object moves at an even speed.
/// </summary>
public class LTSpline
{
    readonly Vector3[] _pts;
    readonly float[] _lengths;
    readonly float _total;

    public LTSpline(Vector3[] pts)
    {
        if (pts == null || pts.Length == 0) throw new ArgumentException("LTSpline needs at least one point");
        if (pts.Length < 4)
        {
            _pts = new Vector3[pts.Length + 2];
            _pts[0] = pts[0];
            Array.Copy(pts, 0, _pts, 1, pts.Length);
            _pts[_pts.Length - 1] = pts[pts.Length - 1];
        }
        else _pts = (Vector3[])pts.Clone();
        _lengths = new float[Math.Max(0, _pts.Length - 3)];
        for (int i = 0; i < _lengths.Length; i++)
        {
            _lengths[i] = Vector3.Distance(_pts[i + 1], _pts[i + 2]);
            _total += _lengths[i];
        }
    }

    /// <summary>The point at that share (0..1) of the curve's length.</summary>
    internal Vector3 Point(float ratio)
    {
        if (_lengths.Length == 0 || _total <= 0f) return _pts[1];
        float distance = Mathf.Clamp01(ratio) * _total;
        int seg = 0;
        while (seg < _lengths.Length - 1 && distance > _lengths[seg])
        {
            distance -= _lengths[seg];
            seg++;
        }
        float t = _lengths[seg] > 0f ? Mathf.Clamp01(distance / _lengths[seg]) : 1f;
        Vector3 p0 = _pts[seg], p1 = _pts[seg + 1], p2 = _pts[seg + 2], p3 = _pts[seg + 3];
        float t2 = t * t, t3 = t2 * t;
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
    }
}

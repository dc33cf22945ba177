// Stand-in for More Effective Coroutines (MEC, namespace MovementEffects): IEnumerator<float> coroutines run by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    /// <summary>The part of the frame a coroutine runs in.</summary>
    public enum Segment
    {
        Update,
        LateUpdate
    }

    /// <summary>Names one started coroutine, so it can be killed; the default handle names none.</summary>
    public struct CoroutineHandle
    {
        internal readonly int id;

        internal CoroutineHandle(int id) { this.id = id; }
    }

    /// <summary>
    /// Runs coroutines that yield floats. A yielded float is the game time (Time.time) to go on at: the coroutine goes
    /// on in the first later frame of its segment whose time has reached it. So WaitForSeconds(t) yields now + t, and
    /// any smaller number (0, WaitForOneFrame) waits one frame.
    /// </summary>
    public static class Timing
    {
        /// <summary>Yielded to wait one frame.</summary>
        public const float WaitForOneFrame = float.NegativeInfinity;

        // Float sums of 1/30 s drift; a wait this close to its end counts as over.
        const float Tolerance = 0.0001f;

        sealed class Routine
        {
            public int id;
            public IEnumerator<float> body;
            public Segment segment;
            public string tag;
            public float resumeAt;
            public int lastFrame;
            public bool dead;
        }

        static readonly List<Routine> _routines = new List<Routine>();
        static int _nextId;

        static Timing()
        {
            Engine.AfterUpdate += () => Tick(Segment.Update);
            Engine.AfterLateUpdate += () => Tick(Segment.LateUpdate);
            Engine.Resetting += () => KillCoroutines();
        }

        /// <summary>Starts a coroutine in the Update segment; its first step runs now.</summary>
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            return Start(coroutine, Segment.Update, null);
        }

        /// <summary>Starts a coroutine in the given segment; its first step runs now.</summary>
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment)
        {
            return Start(coroutine, segment, null);
        }

        /// <summary>Starts a coroutine in the Update segment under a tag that KillCoroutines(tag) stops; its first step runs now.</summary>
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            return Start(coroutine, Segment.Update, tag);
        }

        /// <summary>A number to yield that waits that many seconds of game time.</summary>
        public static float WaitForSeconds(float waitTime)
        {
            return Time.time + waitTime;
        }

        /// <summary>Stops every coroutine.</summary>
        public static void KillCoroutines()
        {
            foreach (Routine r in _routines) r.dead = true;
            _routines.Clear();
        }

        /// <summary>Stops the coroutine the handle names, if it still runs.</summary>
        public static void KillCoroutines(CoroutineHandle handle)
        {
            if (handle.id == 0) return;
            Kill(r => r.id == handle.id);
        }

        /// <summary>Stops every coroutine started with that tag.</summary>
        public static void KillCoroutines(string tag)
        {
            if (tag == null) return;
            Kill(r => r.tag == tag);
        }

        static void Kill(Predicate<Routine> match)
        {
            foreach (Routine r in _routines) if (match(r)) r.dead = true;
            _routines.RemoveAll(match);
        }

        static CoroutineHandle Start(IEnumerator<float> coroutine, Segment segment, string tag)
        {
            if (coroutine == null) return new CoroutineHandle();
            Routine r = new Routine { id = ++_nextId, body = coroutine, segment = segment, tag = tag };
            _routines.Add(r);
            Advance(r);
            return new CoroutineHandle(r.id);
        }

        static void Advance(Routine r)
        {
            r.lastFrame = Time.frameCount;
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (r.dead) return;
            if (!more)
            {
                r.dead = true;
                _routines.Remove(r);
                return;
            }
            r.resumeAt = r.body.Current;
        }

        static void Tick(Segment segment)
        {
            foreach (Routine r in _routines.ToArray())
            {
                if (r.dead || r.segment != segment || r.lastFrame >= Time.frameCount) continue;
                if (r.resumeAt > Time.time + Tolerance) continue;
                Advance(r);
            }
        }
    }
}

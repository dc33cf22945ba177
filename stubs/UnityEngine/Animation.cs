// Engine stand-in for UnityEngine.Animation (legacy): plays named clips once, each for its length at its speed in game
// time, advanced once a frame after Update. There is no clip data here: a name met first is a blank clip of 1 s.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Play stops the other clips; a clip that reaches its end stops and rewinds; nothing runs while inactive.</summary>
    public sealed class Animation : Behaviour
    {
        /// <summary>The length of a clip that has no data: every clip here.</summary>
        const float BlankClipLength = 1f;

        [NonSerialized] Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        static Animation() { Engine.AfterUpdate += StepAll; }

        public AnimationState this[string name]
        {
            get
            {
                if (!_states.TryGetValue(name, out AnimationState state)) _states[name] = state = new AnimationState(BlankClipLength);
                return state;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in _states.Values) if (state.playing) return true;
                return false;
            }
        }

        public bool IsPlaying(string name) { return _states.TryGetValue(name, out AnimationState state) && state.playing; }

        /// <summary>Stops the other clips and plays this one from where it is; one already playing is not rewound.</summary>
        public bool Play(string animation)
        {
            AnimationState played = this[animation];
            foreach (AnimationState state in _states.Values) if (state != played) state.Stop();
            played.playing = true;
            return true;
        }

        /// <summary>Stops every clip and rewinds it.</summary>
        public void Stop()
        {
            foreach (AnimationState state in _states.Values) state.Stop();
        }

        public void Stop(string name)
        {
            if (_states.TryGetValue(name, out AnimationState state)) state.Stop();
        }

        /// <summary>Evaluates the clips at their current times without moving them: a clip set to its end ends now.</summary>
        public void Sample() { Advance(0f); }

        static void StepAll()
        {
            foreach (Object o in Engine.AllLiveObjects(typeof(Animation)))
            {
                Animation a = (Animation)o;
                if (a.enabled) a.Advance(Time.deltaTime);
            }
        }

        void Advance(float dt)
        {
            foreach (AnimationState state in _states.Values)
            {
                if (!state.playing) continue;
                state.time += dt * state.speed;
                if (state.speed >= 0f ? state.time >= state.length : state.time <= 0f) state.Stop();
            }
        }
    }
}

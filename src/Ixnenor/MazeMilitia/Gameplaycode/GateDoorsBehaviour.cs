using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A gate opened by moving its doors, over the gate's timeToOpen, to where each opening puts them;
    /// their closed places are kept so that the gate can be closed again.
    /// </summary>
    public abstract class GateDoorsBehaviour : IGateOpenBehaviour
    {
        private readonly List<Transform> _doors = new List<Transform>();
        private readonly List<Vector3> _closedPositions = new List<Vector3>();
        private readonly List<Quaternion> _closedRotations = new List<Quaternion>();
        private CoroutineHandle _opening;

        protected GateDoorsBehaviour(params Transform[] doors)
        {
            foreach (Transform door in doors)
            {
                _doors.Add(door);
                _closedPositions.Add(door.localPosition);
                _closedRotations.Add(door.localRotation);
            }
        }

        /// <summary>How far a sliding door goes: its width.</summary>
        protected const float Width = 2f;

        /// <summary>Where a door stands open, from where it stands closed.</summary>
        protected abstract void Opened(int door, ref Vector3 localPosition, ref Quaternion localRotation);

        public void OpenGate(GateController gate)
        {
            _opening = Timing.RunCoroutine(Open(gate.timeToOpen));
        }

        public void ResetGate(GateController gate)
        {
            Timing.KillCoroutines(_opening);
            for (int i = 0; i < _doors.Count; i++)
            {
                _doors[i].localPosition = _closedPositions[i];
                _doors[i].localRotation = _closedRotations[i];
            }
        }

        private IEnumerator<float> Open(float timeToOpen)
        {
            for (float t = 0f; t <= 1f; t += Time.deltaTime / timeToOpen)
            {
                MoveDoors(Mathf.Clamp01(t));
                yield return Timing.WaitForOneFrame;
            }
            MoveDoors(1f);
        }

        private void MoveDoors(float t)
        {
            for (int i = 0; i < _doors.Count; i++)
            {
                Vector3 position = _closedPositions[i];
                Quaternion rotation = _closedRotations[i];
                Opened(i, ref position, ref rotation);
                _doors[i].localPosition = Vector3.Lerp(_closedPositions[i], position, t);
                _doors[i].localRotation = Quaternion.Lerp(_closedRotations[i], rotation, t);
            }
        }
    }
}

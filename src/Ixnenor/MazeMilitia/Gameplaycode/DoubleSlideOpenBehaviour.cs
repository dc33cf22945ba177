using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A gate whose two doors slide apart, each by a door's width.
    /// </summary>
    public class DoubleSlideOpenBehaviour : GateDoorsBehaviour
    {
        public DoubleSlideOpenBehaviour(GateController gate) : base(gate.leftDoor, gate.rightDoor)
        {
        }

        protected override void Opened(int door, ref Vector3 localPosition, ref Quaternion localRotation)
        {
            localPosition += (door == 0 ? Vector3.left : Vector3.right) * Width;
        }
    }
}

using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A gate whose two doors swing open away from each other, a quarter turn each.
    /// </summary>
    public class DoublePushDoorOpenBehaviour : GateDoorsBehaviour
    {
        public DoublePushDoorOpenBehaviour(GateController gate) : base(gate.leftDoor, gate.rightDoor)
        {
        }

        protected override void Opened(int door, ref Vector3 localPosition, ref Quaternion localRotation)
        {
            localRotation = Quaternion.Euler(0f, door == 0 ? -90f : 90f, 0f) * localRotation;
        }
    }
}

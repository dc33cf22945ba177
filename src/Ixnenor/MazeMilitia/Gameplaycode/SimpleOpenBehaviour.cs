using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A gate whose doors swing a quarter turn open.
    /// </summary>
    public class SimpleOpenBehaviour : GateDoorsBehaviour
    {
        public SimpleOpenBehaviour(GateController gate) : base(gate.gateDoors)
        {
        }

        protected override void Opened(int door, ref Vector3 localPosition, ref Quaternion localRotation)
        {
            localRotation = Quaternion.Euler(0f, -90f, 0f) * localRotation;
        }
    }
}

using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A gate whose door slides aside by a door's width.
    /// </summary>
    public class SingleSlideOpenBehaviour : GateDoorsBehaviour
    {
        public SingleSlideOpenBehaviour(GateController gate) : base(gate.gateDoors)
        {
        }

        protected override void Opened(int door, ref Vector3 localPosition, ref Quaternion localRotation)
        {
            localPosition += Vector3.right * Width;
        }
    }
}

using System;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class WeaponCommonProperties
    {
        public Action<Vector3, Quaternion> fireWithParams;    // Fire from a given position and rotation (IWeaponFunctionsExtended)
    }
}

using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A weapon that fires from a given position and rotation (a launcher's projectile).
    /// </summary>
    public interface IWeaponFunctionsExtended : IWeaponFunctions
    {
        void fire(Vector3 position, Quaternion rotation);
    }
}

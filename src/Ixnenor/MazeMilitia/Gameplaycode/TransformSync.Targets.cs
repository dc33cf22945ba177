using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>The other half of TransformSync: where another device's player stands now and where it was last sent to.</summary>
    public partial class TransformSync
    {
        Vector3 _currentPosition;
        Vector3 _targetPosition;
        Quaternion _currentRotation;
        Quaternion _targetRotation;
        Vector3 _currentEulerAngles;
    }
}

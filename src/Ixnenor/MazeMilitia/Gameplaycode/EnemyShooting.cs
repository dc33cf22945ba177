using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Declares no members. Enemy firing runs from EnemyAI.Shooting through its gun.
    /// </summary>
    public class EnemyShooting : MonoBehaviour
    {



    }
}

/*
 * An empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PlayerRotateCustom : MonoBehaviour
    {
    }
}

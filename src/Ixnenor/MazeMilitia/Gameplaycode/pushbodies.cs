/*
 * Holds an inspector-set push strength, pushPower, with no behaviour of its own.
 */
using UnityEngine;
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class pushbodies : MonoBehaviour
    {

        public float pushPower = 2.0f;
    }
}

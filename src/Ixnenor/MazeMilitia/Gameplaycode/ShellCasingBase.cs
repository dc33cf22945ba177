using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// What a spent casing is: the shell a gun ejects (shell) and the casing a bullet carries.
    /// </summary>
    public class ShellCasingBase : MonoBehaviour
    {
    }
}

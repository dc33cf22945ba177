/*
 * PlayerId's color field, white until something assigns it.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class PlayerId
    {
        private Color _color = Color.white;
    }
}

using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class UIBackgroundCameraController
    {
        private Vector3[] path1Points;     // The points of the first path's children, kept in Awake.
        private Vector3[] path2Points;
    }
}

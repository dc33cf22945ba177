using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// A maze in the scene. Its child "SpawnPoints" holds the spawn points, named "1", "2", ...
    /// </summary>
    public class Maze : MonoBehaviour
    {
    }
}

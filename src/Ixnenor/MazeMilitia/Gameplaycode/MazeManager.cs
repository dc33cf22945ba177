using com.ixnenor.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Knows the maze the match is played in and where its spawn points are.
    /// </summary>
    public class MazeManager : MonoBehaviour
    {
        public static MazeManager Instance;

        private Maze _currentMaze;

        private void Awake()
        {
            Instance = this;
        }

        public void SetCurrentMaze(Maze maze)
        {
            _currentMaze = maze;
        }

        /// <summary>
        /// The current maze's child "SpawnPoints", or null when there is none.
        /// </summary>
        public Transform GetCurrenMazeSpawnPointsParent()
        {
            return _currentMaze != null ? _currentMaze.transform.Find("SpawnPoints") : null;
        }
    }
}

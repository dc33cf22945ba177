namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Map names: a maze's scene object is the map's name followed by MAZE_EXTENSION ("CanyonMaze").
    /// </summary>
    public static class MapConstants
    {
        public const string MAZE_EXTENSION = "Maze";
    }
}

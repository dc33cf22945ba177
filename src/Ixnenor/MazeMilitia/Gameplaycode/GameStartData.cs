namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The settings a match starts with.
    /// </summary>
    public class GameStartData
    {
        public string MazeName;
    }
}

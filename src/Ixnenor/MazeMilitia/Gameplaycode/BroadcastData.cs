namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// What a LAN host broadcasts about its game.
    /// </summary>
    public class BroadcastData
    {
        public string mazeName;
    }
}

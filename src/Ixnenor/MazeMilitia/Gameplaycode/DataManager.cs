namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The match side of the game's data. It is the same object as torrelio's DataManager, so a
    /// value written through either name is read through the other.
    /// </summary>
    public class DataManager : torrelio.ui.mazemilitia.DataManager
    {
        public static new DataManager Instance
        {
            get { return (DataManager)torrelio.ui.mazemilitia.DataManager.Instance; }
        }

        public GameStartData gameStartData = new GameStartData();
        public BroadcastData broadcastData = new BroadcastData();
    }
}

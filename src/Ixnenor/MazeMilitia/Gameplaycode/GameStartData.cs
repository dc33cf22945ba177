namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The settings a match starts with. Times are in minutes for the round and seconds for the
    /// freeze and buy times.
    /// </summary>
    public class GameStartData
    {
        public string MazeName;
        public int roundTime = 5;
        public int roundLimit = 1;
        public float freezeTime = 3f;
        public float buyTime = 10f;
        public bool autoFire = true;
        public int NoOfPlayers = 10;

        /// <summary>The same value as roundTime.</summary>
        public int RoundTime
        {
            get { return roundTime; }
            set { roundTime = value; }
        }
    }
}

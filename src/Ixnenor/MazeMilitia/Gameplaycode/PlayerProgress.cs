namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A player's tally, for the whole match or for one round.
    /// </summary>
    public class PlayerProgress
    {
        public int NoOfKills;
        public int NoOfDeaths;
        public int NoOfWins;
        public int NoOfHeadShots;
    }
}

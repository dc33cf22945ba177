namespace Ixnenor.MazeMilitia.Gameplaycode.Interface.Constants.TextvalueConstants
{
    /// <summary>
    /// Localisation terms of the match set-up screens: each mode's two description lines.
    /// </summary>
    public static class MatchDataConstants
    {
        public const string SURVIVAL_MODE_DESCRIPTION_1 = "SurvivalMode1";
        public const string SURVIVAL_MODE_DESCRIPTION_2 = "SurvivalMode2";
        public const string DEATHMATCH_MODE_DESCRIPTION_1 = "DeathMatch1";
        public const string DEATHMATCH_MODE_DESCRIPTION_2 = "DeathMatch2";
        public const string HARDCORE_MODE_DESCRIPTION_1 = "HardcoreMode1";
    }
}

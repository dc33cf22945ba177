namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Match modes. The names are also the mode strings, the UI button names and the sprite names.
    /// </summary>
    public enum GameMode
    {
        DeathMatch,
        SurvivalMatch,
        HardcoreMode
    }
}

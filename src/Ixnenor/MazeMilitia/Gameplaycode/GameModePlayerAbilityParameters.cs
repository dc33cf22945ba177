namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// What the current game mode lets a player do.
    /// </summary>
    public class GameModePlayerAbilityParameters
    {
        /// <summary>Only a survival match has a target behind a gate to reach.</summary>
        public bool CanPlayerOpenGate()
        {
            return GameModeManager.Instance.GameMode == GameMode.SurvivalMatch;
        }
    }
}

using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The mode of this match, chosen in the lobby and kept across scene loads, and the start of
    /// each round's clock.
    /// </summary>
    public class GameModeManager : MonoBehaviour
    {
        public static GameModeManager Instance;

        public GameMode gameMode;

        /// <summary>The same value as gameMode.</summary>
        public GameMode GameMode
        {
            get { return gameMode; }
        }

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>The mode of that name ("DeathMatch", "SurvivalMatch", "HardcoreMode").</summary>
        public GameMode GetGameModeBy(string gameModeName)
        {
            return (GameMode)System.Enum.Parse(typeof(GameMode), gameModeName);
        }

        public void SetGameMode(string gameModeName)
        {
            gameMode = GetGameModeBy(gameModeName);
        }

        /// <summary>
        /// Starts the round clock on the match screen at seconds, or at the full round length
        /// (RoundTime minutes) when seconds is 0.
        /// </summary>
        public void StartRoundTimer(int seconds = 0)
        {
            if (seconds <= 0)
            {
                seconds = DataManager.Instance.gameStartData.RoundTime * 60;
            }

            MainMenuManager.Instance.inGamePlayui.StartRoundTimeCountDown(seconds);
        }
    }
}

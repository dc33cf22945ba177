namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Carries the GameManager's match messages. The game has no networked GameManager
    /// participant, so every message sent is received by the same GameManager, as on the server.
    /// </summary>
    public class GameManagerMediator
    {
        private IGameManagerParticipant _gameManager;

        private GameManagerMediator(IGameManagerParticipant gameManager)
        {
            _gameManager = gameManager;
            _gameManager.Mediator = this;
        }

        /// <summary>
        /// The new mediator is kept only through the participant's Mediator property.
        /// </summary>
        public static void CreateInstance(IGameManagerParticipant gameManager)
        {
            new GameManagerMediator(gameManager);
        }

        public void SendRemainingTime(int seconds)
        {
            _gameManager.ReceiveRemainingTime(seconds);
        }

        public void RpcGameRestartAfterRoundComplete()
        {
            _gameManager.RpcGameRestartAfterRoundCompleteReceived();
        }

        public void ResetAllPlayersPosition()
        {
            _gameManager.ResetAllPlayersPositionReceived();
        }

        public void RpcRedirectToGameRestart()
        {
            _gameManager.RpcRedirectToGameRestartReceived();
        }

        public void LogRoundLimitReachedEvent()
        {
            _gameManager.LogRoundLimitReachedEventReceived();
        }

        public void RpcSetPlayersPosition(int id, int positionIndex)
        {
            _gameManager.RpcSetPlayersPositionReceived(id, positionIndex);
        }

        public void RpcRestartGame()
        {
            _gameManager.RpcRestartGameReceived();
        }

        public void SendGameStartMessage()
        {
            _gameManager.SendGameStartMessageReceived();
        }

        public void RpcStartGame()
        {
            _gameManager.RpcStartGameReceived();
        }
    }
}

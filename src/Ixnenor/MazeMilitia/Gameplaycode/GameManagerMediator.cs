namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Carries the GameManager's match messages. In a LAN match the server's messages to its
    /// clients go out through the UNet relay on the same object and come back from it on every
    /// client; otherwise (offline, or a Photon room, whose one match runs on its master client)
    /// every message sent is received by the same GameManager, as on the server.
    /// </summary>
    public class GameManagerMediator
    {
        private IGameManagerParticipant _gameManager;
        private GameManagerUnet _networked;

        private GameManagerMediator(IGameManagerParticipant gameManager)
        {
            _gameManager = gameManager;
            _gameManager.Mediator = this;
            _networked = ((UnityEngine.Component)gameManager).GetComponent<GameManagerUnet>();
            if (_networked != null)
            {
                _networked.Mediator = this;
            }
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
            if (_networked != null)
            {
                _networked.CallEventRemainingTime(seconds);
            }
            else
            {
                _gameManager.ReceiveRemainingTime(seconds);
            }
        }

        public void RpcGameRestartAfterRoundComplete()
        {
            if (_networked != null)
            {
                _networked.CallEventGameRestartAfterRoundComplete();
            }
            else
            {
                _gameManager.RpcGameRestartAfterRoundCompleteReceived();
            }
        }

        public void ResetAllPlayersPosition()
        {
            _gameManager.ResetAllPlayersPositionReceived();
        }

        public void RpcRedirectToGameRestart()
        {
            if (_networked != null)
            {
                _networked.CallEventRedirectToGameRestart();
            }
            else
            {
                _gameManager.RpcRedirectToGameRestartReceived();
            }
        }

        public void LogRoundLimitReachedEvent()
        {
            if (_networked != null)
            {
                _networked.CallEventRoundLimitReached();
            }
            else
            {
                _gameManager.LogRoundLimitReachedEventReceived();
            }
        }

        public void RpcSetPlayersPosition(int id, int positionIndex)
        {
            if (_networked != null)
            {
                _networked.CallEventSetPlayersPosition(id, positionIndex);
            }
            else
            {
                _gameManager.RpcSetPlayersPositionReceived(id, positionIndex);
            }
        }

        public void RpcRestartGame()
        {
            if (_networked != null)
            {
                _networked.CallEventRestartGame();
            }
            else
            {
                _gameManager.RpcRestartGameReceived();
            }
        }

        public void SendGameStartMessage()
        {
            _gameManager.SendGameStartMessageReceived();
        }

        public void RpcStartGame()
        {
            if (_networked != null)
            {
                _networked.CallEventStartGame();
            }
            else
            {
                _gameManager.RpcStartGameReceived();
            }
        }

        /// <summary>Received from the UNet relay: handed to the GameManager.</summary>
        public void ReceiveRemainingTime(int seconds)
        {
            _gameManager.ReceiveRemainingTime(seconds);
        }

        public void RpcGameRestartAfterRoundCompleteReceived()
        {
            _gameManager.RpcGameRestartAfterRoundCompleteReceived();
        }

        public void RpcRedirectToGameRestartReceived()
        {
            _gameManager.RpcRedirectToGameRestartReceived();
        }

        public void LogRoundLimitReachedEventReceived()
        {
            _gameManager.LogRoundLimitReachedEventReceived();
        }

        public void RpcSetPlayersPositionReceived(int id, int positionIndex)
        {
            _gameManager.RpcSetPlayersPositionReceived(id, positionIndex);
        }

        public void RpcRestartGameReceived()
        {
            _gameManager.RpcRestartGameReceived();
        }

        public void RpcStartGameReceived()
        {
            _gameManager.RpcStartGameReceived();
        }
    }
}

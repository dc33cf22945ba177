/*
 * Routes the GameManager's round messages either out through a network relay or straight back to
 * the GameManager. Each outgoing method checks whether a relay was found. If one was, the relay
 * sends the message and later calls the matching Received method here, which forwards it to the
 * GameManager. If not, the GameManager gets the Received call at once. Two messages never use the
 * relay and always stay local.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Carries the GameManager's match messages. In a LAN match or a Photon room the messages for
    /// every device go out through the relay on the same object (UNet or Photon) and come back
    /// from it on each; offline every message sent is received by the same GameManager.
    /// </summary>
    public class GameManagerMediator
    {
        /// <summary>
        /// The participant that both sends and finally receives every message; it is set once in
        /// the constructor.
        /// </summary>
        private IGameManagerParticipant _gameManager;
        /// <summary>
        /// Stays null when the GameManager object has no relay component, and every outgoing branch
        /// treats that null as offline delivery.
        /// </summary>
        private IGameManagerRelay _networked;

        private GameManagerMediator(IGameManagerParticipant gameManager)
        {
            _gameManager = gameManager;
            // The wiring runs both ways: the participant sends through its Mediator, and the relay
            // calls back through its own Mediator.
            _gameManager.Mediator = this;
            // Casts to GameManager, so the participant must be that concrete class or the cast
            // throws InvalidCastException. If several relays are found, each gets this mediator,
            // but only the last one is kept in _networked and used for sending.
            foreach (IGameManagerRelay relay in InterfaceHelper.GetInterfaceComponents<IGameManagerRelay>((GameManager)gameManager, false))
            {
                _networked = relay;
                relay.Mediator = this;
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
                _networked.SendRemainingTime(seconds);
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
                _networked.RpcGameRestartAfterRoundComplete();
            }
            else
            {
                _gameManager.RpcGameRestartAfterRoundCompleteReceived();
            }
        }

        public void ResetAllPlayersPosition()
        {
            // Always handled by the local GameManager only, online or offline; it is never sent
            // through the relay.
            _gameManager.ResetAllPlayersPositionReceived();
        }

        public void RpcRedirectToGameRestart()
        {
            if (_networked != null)
            {
                _networked.RpcRedirectToGameRestart();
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
                _networked.LogRoundLimitReachedEvent();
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
                _networked.RpcSetPlayersPosition(id, positionIndex);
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
                _networked.RpcRestartGame();
            }
            else
            {
                _gameManager.RpcRestartGameReceived();
            }
        }

        public void SendGameStartMessage()
        {
            // Like the position reset, this goes only to the local GameManager and never through
            // the relay.
            _gameManager.SendGameStartMessageReceived();
        }

        public void RpcStartGame()
        {
            if (_networked != null)
            {
                _networked.RpcStartGame();
            }
            else
            {
                _gameManager.RpcStartGameReceived();
            }
        }

        /// <summary>Received from the relay: handed to the GameManager.</summary>
        public void ReceiveRemainingTime(int seconds)
        {
            // The Received methods are the relay's way back in; they forward without checking
            // _networked.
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

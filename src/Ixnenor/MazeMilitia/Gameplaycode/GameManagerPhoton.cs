/*
 * Implements the relay over Photon. Each outgoing call becomes an RPC named after a receiving
 * method, and each PunRPC method passes its arguments to the mediator. The strings given to Send
 * must match the PunRPC method names exactly, because Photon finds the target by name. Argument
 * count and types must also match.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The Photon relay of the round's messages in a room: what the master client's GameManager
    /// sends reaches every player's copy as an RPC, which hands it to its GameManager through the
    /// mediator.
    /// </summary>
    public class GameManagerPhoton : Photon.PunBehaviour, IGameManagerRelay
    {
        /// <summary>
        /// Set by the GameManagerMediator constructor; it must be set before any RPC arrives,
        /// because every handler dereferences it.
        /// </summary>
        public GameManagerMediator Mediator { get; set; }

        public void SendRemainingTime(int seconds)
        {
            Send("ReceiveRemainingTime", seconds);
        }

        public void RpcGameRestartAfterRoundComplete()
        {
            Send("RpcGameRestartAfterRoundCompleteReceived");
        }

        public void RpcRedirectToGameRestart()
        {
            Send("RpcRedirectToGameRestartReceived");
        }

        public void LogRoundLimitReachedEvent()
        {
            Send("LogRoundLimitReachedEventReceived");
        }

        public void RpcSetPlayersPosition(int id, int positionIndex)
        {
            Send("RpcSetPlayersPositionReceived", id, positionIndex);
        }

        public void RpcRestartGame()
        {
            Send("RpcRestartGameReceived");
        }

        public void RpcStartGame()
        {
            Send("RpcStartGameReceived");
        }

        /// <summary>Only the master client runs the match; another client's GameManager sends nothing.</summary>
        void Send(string method, params object[] args)
        {
            if (PhotonNetwork.isMasterClient)
            {
                // PhotonTargets.All includes the master client itself, so the sender's own
                // GameManager also gets the message through its RPC handler instead of locally.
                photonView.RPC(method, PhotonTargets.All, args);
            }
        }

        [PunRPC]
        void ReceiveRemainingTime(int seconds)
        {
            Mediator.ReceiveRemainingTime(seconds);
        }

        [PunRPC]
        void RpcGameRestartAfterRoundCompleteReceived()
        {
            Mediator.RpcGameRestartAfterRoundCompleteReceived();
        }

        [PunRPC]
        void RpcRedirectToGameRestartReceived()
        {
            Mediator.RpcRedirectToGameRestartReceived();
        }

        [PunRPC]
        void LogRoundLimitReachedEventReceived()
        {
            Mediator.LogRoundLimitReachedEventReceived();
        }

        [PunRPC]
        void RpcSetPlayersPositionReceived(int id, int positionIndex)
        {
            // id and positionIndex arrive in the order RpcSetPlayersPosition passed them to Send.
            Mediator.RpcSetPlayersPositionReceived(id, positionIndex);
        }

        [PunRPC]
        void RpcRestartGameReceived()
        {
            Mediator.RpcRestartGameReceived();
        }

        [PunRPC]
        void RpcStartGameReceived()
        {
            Mediator.RpcStartGameReceived();
        }
    }
}

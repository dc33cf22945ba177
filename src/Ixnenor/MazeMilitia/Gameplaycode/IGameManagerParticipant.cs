/*
 * Handlers the mediator calls for the clock's remaining seconds, game start and its start message,
 * the restarts and redirect, the round limit, resetting positions, and one player's position
 * index.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The match messages a GameManager receives through its GameManagerMediator.
    /// </summary>
    public interface IGameManagerParticipant
    {
        GameManagerMediator Mediator { get; set; }

        void ReceiveRemainingTime(int seconds);
        void RpcGameRestartAfterRoundCompleteReceived();
        void ResetAllPlayersPositionReceived();
        void RpcRedirectToGameRestartReceived();
        void LogRoundLimitReachedEventReceived();
        void RpcSetPlayersPositionReceived(int id, int positionIndex);
        void RpcRestartGameReceived();
        void SendGameStartMessageReceived();
        void RpcStartGameReceived();
    }
}

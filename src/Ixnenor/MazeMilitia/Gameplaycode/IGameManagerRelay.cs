namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The network side of the GameManager's round messages (UNet on a LAN, Photon in a room): the
    /// server or master client sends each to every device's copy, whose relay hands it to the
    /// mediator there.
    /// </summary>
    public interface IGameManagerRelay
    {
        GameManagerMediator Mediator { get; set; }

        void SendRemainingTime(int seconds);
        void RpcGameRestartAfterRoundComplete();
        void RpcRedirectToGameRestart();
        void LogRoundLimitReachedEvent();
        void RpcSetPlayersPosition(int id, int positionIndex);
        void RpcRestartGame();
        void RpcStartGame();
    }
}

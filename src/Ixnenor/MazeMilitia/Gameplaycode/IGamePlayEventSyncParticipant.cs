namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A player's match award tallies, local or networked.
    /// </summary>
    public interface IGamePlayEventSyncParticipant : IPlayerParticipant
    {
        GamePlayEventSyncMediator Mediator { get; set; }
        bool IsAI { get; set; }

        void SendGameEventCount(string eventName, int count);
        void ReceiveGameEventCount(string eventName, int count);
    }
}

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A player's pro-pack status, local or networked.
    /// </summary>
    public interface IPropackEffectParticipant : IPlayerParticipant
    {
        PropackEffectorMediator Mediator { get; set; }
        bool IsAI { get; set; }

        void SendPropackStatus(bool enabled);
    }
}

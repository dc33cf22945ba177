/*
 * Implemented by both the player script and its networked twin; the mediator sets Mediator on
 * each, asks IsServer, and forwards Send calls and respawns.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A player's match state, local or networked.
    /// </summary>
    public interface IPlayerManagerParticipant : IPlayerParticipant
    {
        PlayerManagerMediator Mediator { get; set; }
        bool IsAI { get; set; }

        bool IsServer();
        void SendKillCount(int killCount);
        void SendDeathCount(int deathCount);
        void SendHeadShotCount(int headShotCount);
        void SendAvailabilityMessage();
        void RespawnPlayerReceived();
    }
}

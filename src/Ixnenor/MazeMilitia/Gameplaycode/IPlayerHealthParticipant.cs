/*
 * Implemented by the local PlayerHealth and its networked counterpart; PlayerHealthMediator links
 * both on one object and forwards the sends to the networked one.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A player's health, local or networked.
    /// </summary>
    public interface IPlayerHealthParticipant : IPlayerParticipant
    {
        PlayerHealthMediator Mediator { get; set; }
        /// <summary>
        /// When true, the mediator's IsLocalPlayer answers false.
        /// </summary>
        bool IsAI { get; set; }

        void SendPlayerHealthData(float health);
        void SendPlayerKevlarHealthData(float health);
        void SendLastShooterName(int lastShooterId);
    }
}

using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Connects a player's local PlayerHealth with its networked participant. Send calls go out to
    /// the networked participant on the same object and do nothing when there is none.
    /// </summary>
    public class PlayerHealthMediator
    {
        private IPlayerHealthParticipant _local;
        private IPlayerHealthParticipant _networked;

        private PlayerHealthMediator(IPlayerHealthParticipant local)
        {
            _local = local;
            IList<IPlayerHealthParticipant> participants = InterfaceHelper.GetInterfaceComponents<IPlayerHealthParticipant>((PlayerHealth)local, false);
            for (int i = 0; i < participants.Count; i++)
            {
                participants[i].Mediator = this;
                if (participants[i] != local)
                {
                    _networked = participants[i];
                }
            }
        }

        public static void CreateInstance(IPlayerHealthParticipant local)
        {
            new PlayerHealthMediator(local);
        }

        public bool IsLocalPlayer()
        {
            return (_networked == null ? PlayerNetworkIdentity.IsLocalPlayer(_local) : _networked.IsLocalPlayer()) && !_local.IsAI;
        }

        public void SendPlayerHealthData(float health)
        {
            if (_networked != null)
            {
                _networked.SendPlayerHealthData(health);
            }
        }

        public void SendPlayerKevlarHealthData(float health)
        {
            if (_networked != null)
            {
                _networked.SendPlayerKevlarHealthData(health);
            }
        }

        public void SendLastShooterName(int lastShooterId)
        {
            if (_networked != null)
            {
                _networked.SendLastShooterName(lastShooterId);
            }
        }

        /// <summary>Received from the networked participant: handed to the local one.</summary>
        public void SetHealth(float health)
        {
            ((PlayerHealth)_local).SetHealth(health);
        }

        /// <summary>Received from the networked participant: handed to the local one.</summary>
        public void SetKevlarHealth(float health)
        {
            ((PlayerHealth)_local).SetKevlarHealth(health);
        }

        /// <summary>Received from the networked participant: handed to the local one.</summary>
        public void SetLastAmmoShooter(int lastShooterId)
        {
            ((PlayerHealth)_local).SetLastAmmoShooter(lastShooterId);
        }
    }
}

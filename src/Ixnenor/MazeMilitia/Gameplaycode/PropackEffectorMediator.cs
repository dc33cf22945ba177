using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Connects a player's local PropackEffector with its networked participant. Send calls go out to
    /// the networked participant on the same object and do nothing when there is none.
    /// </summary>
    public class PropackEffectorMediator
    {
        private IPropackEffectParticipant _local;
        private IPropackEffectParticipant _networked;

        private PropackEffectorMediator(IPropackEffectParticipant local)
        {
            _local = local;
            IList<IPropackEffectParticipant> participants = InterfaceHelper.GetInterfaceComponents<IPropackEffectParticipant>((PropackEffector)local, false);
            for (int i = 0; i < participants.Count; i++)
            {
                participants[i].Mediator = this;
                if (participants[i] != local)
                {
                    _networked = participants[i];
                }
            }
        }

        public static void CreateInstance(IPropackEffectParticipant local)
        {
            new PropackEffectorMediator(local);
        }

        public bool IsLocalPlayer()
        {
            return (_networked == null ? PlayerNetworkIdentity.IsLocalPlayer(_local) : _networked.IsLocalPlayer()) && !_local.IsAI;
        }

        public void SendPropackStatus(bool enabled)
        {
            if (_networked != null)
            {
                _networked.SendPropackStatus(enabled);
            }
        }

        /// <summary>Received from the networked participant: handed to the local one.</summary>
        public void ReceivePropackStatus(bool enabled)
        {
            ((PropackEffector)_local).ReceivePropackStatus(enabled);
        }
    }
}

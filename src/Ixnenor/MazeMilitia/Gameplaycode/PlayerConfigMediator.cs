using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Connects a player's local PlayerConfig with its networked participant. Send
    /// calls go out to the networked participant on the same object and do nothing when there is none.
    /// </summary>
    public class PlayerConfigMediator
    {
        private IPlayerConfigParticipant _local;
        private IPlayerConfigParticipant _networked;

        private PlayerConfigMediator(IPlayerConfigParticipant local)
        {
            _local = local;
            IList<IPlayerConfigParticipant> participants = InterfaceHelper.GetInterfaceComponents<IPlayerConfigParticipant>((PlayerConfig)local, false);
            for (int i = 0; i < participants.Count; i++)
            {
                participants[i].Mediator = this;
                if (participants[i] != local)
                {
                    _networked = participants[i];
                }
            }
        }

        public static void CreateInstance(IPlayerConfigParticipant local)
        {
            new PlayerConfigMediator(local);
        }

        public bool IsLocalPlayer()
        {
            return (_networked == null ? PlayerNetworkIdentity.IsLocalPlayer(_local) : _networked.IsLocalPlayer()) && !_local.IsAI;
        }

        public void SendPlayerAvatarId(byte playerId)
        {
            if (_networked != null)
            {
                _networked.SendPlayerAvatarId(playerId);
            }
        }

        public void SendEquippedItems(string pItems)
        {
            if (_networked != null)
            {
                _networked.SendEquippedItems(pItems);
            }
        }

        /// <summary>Received from the networked participant: handed to the local one.</summary>
        public void ReceivePlayerAvatarId(byte playerId)
        {
            ((PlayerConfig)_local).ReceivePlayerAvatarId(playerId);
        }

        /// <summary>Received from the networked participant: handed to the local one.</summary>
        public void ReceiveEquippedItems(string pItems)
        {
            ((PlayerConfig)_local).ReceiveEquippedItems(pItems);
        }
    }
}

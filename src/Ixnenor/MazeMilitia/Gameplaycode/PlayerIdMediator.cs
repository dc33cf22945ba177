using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Connects a player's local PlayerId with the networked participant on the same object. Send
    /// calls go out to the networked side and do nothing when there is none.
    /// </summary>
    public class PlayerIdMediator
    {
        private static int _lastOfflineId;

        private IPlayerIdParticipant _playerId;
        private IPlayerIdParticipant _playerIdNetworked;
        private int _offlineId;

        private PlayerIdMediator(IPlayerIdParticipant playerId)
        {
            _playerId = playerId;
            IList<IPlayerIdParticipant> participants = InterfaceHelper.GetInterfaceComponents<IPlayerIdParticipant>((PlayerId)playerId, false);
            for (int i = 0; i < participants.Count; i++)
            {
                participants[i].Mediator = this;
                if (participants[i] != playerId)
                {
                    _playerIdNetworked = participants[i];
                }
            }
            // Without a network the id only has to tell this process's players apart.
            _offlineId = ++_lastOfflineId;
        }

        public static void CreateInstance(IPlayerIdParticipant playerId)
        {
            new PlayerIdMediator(playerId);
        }

        public int Id
        {
            get { return _playerIdNetworked != null ? _playerIdNetworked.Id : _offlineId; }
        }

        public bool IsLocalPlayer()
        {
            return (_playerIdNetworked == null ? PlayerNetworkIdentity.IsLocalPlayer(_playerId) : _playerIdNetworked.IsLocalPlayer()) && !_playerId.IsAI;
        }

        public void SendPlayerNameClientMethod(string playerName)
        {
            if (_playerIdNetworked != null)
            {
                _playerIdNetworked.SendPlayerNameClientMethod(playerName);
            }
        }

        public void SendPlayerIdClientMethod(int playerId)
        {
            if (_playerIdNetworked != null)
            {
                _playerIdNetworked.SendPlayerIdClientMethod(playerId);
            }
        }

        public void SendPlayerColorClientMethod(Color playerColor)
        {
            if (_playerIdNetworked != null)
            {
                _playerIdNetworked.SendPlayerColorClientMethod(playerColor);
            }
        }

        public void SendPlayerAvatarNameClientMethod(string playerAvatarName)
        {
            if (_playerIdNetworked != null)
            {
                _playerIdNetworked.SendPlayerAvatarNameClientMethod(playerAvatarName);
            }
        }

        public void SendPlayerFbId(string fbId)
        {
            if (_playerIdNetworked != null)
            {
                _playerIdNetworked.SendPlayerFbId(fbId);
            }
        }

        /// <summary>Received from the networked participant: handed to the local one.</summary>
        public void SetReceivedPlayerId(int playerId)
        {
            ((PlayerId)_playerId).SetReceivedPlayerId(playerId);
        }

        /// <summary>Received from the networked participant: handed to the local one.</summary>
        public void SetReceivedPlayerName(string playerName)
        {
            ((PlayerId)_playerId).SetReceivedPlayerName(playerName);
        }

        /// <summary>Received from the networked participant: handed to the local one.</summary>
        public void SetReceivedPlayerAvatarName(string playerAvatarName)
        {
            ((PlayerId)_playerId).SetReceivedPlayerAvatarName(playerAvatarName);
        }

        /// <summary>Received from the networked participant: handed to the local one.</summary>
        public void SetReceivedPlayerFbId(string fbId)
        {
            ((PlayerId)_playerId).SetReceivedPlayerFbId(fbId);
        }
    }
}

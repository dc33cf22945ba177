/*
 * CreateInstance pairs a player's PlayerManager with the other IPlayerManagerParticipant on its
 * object and makes this mediator every participant's Mediator. The PlayerManager reaches the
 * network side through the Send methods. That side calls back through the Received and Receive
 * methods, which forward into the PlayerManager and its animation controller.
 */
using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Connects a player's local PlayerManager with its networked participant. Send calls go out to
    /// the networked participant on the same object and do nothing when there is none.
    /// </summary>
    public class PlayerManagerMediator
    {
        private IPlayerManagerParticipant _local;
        private IPlayerManagerParticipant _networked;

        private PlayerManagerMediator(IPlayerManagerParticipant local)
        {
            _local = local;
            // local must be a PlayerManager for this cast. The list includes local itself, which
            // is why it is skipped when the networked side is picked.
            IList<IPlayerManagerParticipant> participants = InterfaceHelper.GetInterfaceComponents<IPlayerManagerParticipant>((PlayerManager)local, false);
            for (int i = 0; i < participants.Count; i++)
            {
                participants[i].Mediator = this;
                if (participants[i] != local)
                {
                    // If there are several other participants, the last one in the list wins.
                    _networked = participants[i];
                }
            }
        }

        public static void CreateInstance(IPlayerManagerParticipant local)
        {
            // The new mediator is not kept here; the participants' Mediator properties hold the
            // only references to it.
            new PlayerManagerMediator(local);
        }

        public bool IsServer()
        {
            // With no networked participant the player's UNet identity answers; offline there is
            // none, and offline play runs the server branches.
            return _networked == null ? PlayerNetworkIdentity.IsServer(_local) : _networked.IsServer();
        }

        public bool IsLocalPlayer()
        {
            // An AI player never counts as local, even on the device that runs it.
            return (_networked == null ? PlayerNetworkIdentity.IsLocalPlayer(_local) : _networked.IsLocalPlayer()) && !_local.IsAI;
        }

        public void SendKillCount(int killCount)
        {
            if (_networked != null)
            {
                _networked.SendKillCount(killCount);
            }
        }

        public void SendDeathCount(int deathCount)
        {
            if (_networked != null)
            {
                _networked.SendDeathCount(deathCount);
            }
        }

        public void SendHeadShotCount(int headShotCount)
        {
            if (_networked != null)
            {
                _networked.SendHeadShotCount(headShotCount);
            }
        }

        public void SendAvailabilityMessage()
        {
            if (_networked != null)
            {
                _networked.SendAvailabilityMessage();
            }
        }

        /// <summary>Received from the networked participant: handed to the local player.</summary>
        public void RespawnPlayerReceived()
        {
            _local.RespawnPlayerReceived();
        }

        /// <summary>
        /// Each Received and Receive method below also casts _local to PlayerManager and calls
        /// straight into it.
        /// </summary>
        public void ReceivedAvailabilityMessage()
        {
            ((PlayerManager)_local).ShowPlayer();
        }

        public void CrouchingReceived(bool start)
        {
            ((PlayerManager)_local).Crouching(start);
        }

        public void JumpReceived()
        {
            ((PlayerManager)_local).Jump();
        }

        public void ClimbingReceived(bool start)
        {
            ((PlayerManager)_local).thirdPersonAnimationController.Climbing(start);
        }

        public void ReceiveKillCount(int killCount)
        {
            ((PlayerManager)_local).ReceiveKillCount(killCount);
        }

        public void ReceiveDeathCount(int deathCount)
        {
            ((PlayerManager)_local).ReceiveDeathCount(deathCount);
        }

        public void ReceiveHeadShotCount(int headShotCount)
        {
            ((PlayerManager)_local).ReceiveHeadShotCount(headShotCount);
        }
    }
}

using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Connects a player's local PlayerAnimationController with its networked participant. Send
    /// calls go out to the networked participant on the same object and do nothing when there is none.
    /// </summary>
    public class PlayerAnimationControllerMediator
    {
        private IPlayerAnimationControllerParticipant _local;
        private IPlayerAnimationControllerParticipant _networked;

        private PlayerAnimationControllerMediator(IPlayerAnimationControllerParticipant local)
        {
            _local = local;
            IList<IPlayerAnimationControllerParticipant> participants = InterfaceHelper.GetInterfaceComponents<IPlayerAnimationControllerParticipant>((PlayerAnimationController)local, false);
            for (int i = 0; i < participants.Count; i++)
            {
                participants[i].Mediator = this;
                if (participants[i] != local)
                {
                    _networked = participants[i];
                }
            }
        }

        public static void CreateInstance(IPlayerAnimationControllerParticipant local)
        {
            new PlayerAnimationControllerMediator(local);
        }

        public bool IsLocalPlayer()
        {
            return (_networked == null ? PlayerNetworkIdentity.IsLocalPlayer(_local) : _networked.IsLocalPlayer()) && !_local.IsAI;
        }

        public void ChangeAnimationClientMethod(string trigger)
        {
            if (_networked != null)
            {
                _networked.ChangeAnimationClientMethod(trigger);
            }
        }

        /// <summary>Received from the networked participant: handed to the local one.</summary>
        public void ChangeAnimation(string trigger)
        {
            ((PlayerAnimationController)_local).ChangeAnimation(trigger);
        }

        /// <summary>Received from the networked participant: handed to the local one.</summary>
        public void SetReceivedAnimationParameterValues(float horizontal, float vertical)
        {
            ((PlayerAnimationController)_local).SetReceivedAnimationParameterValues(horizontal, vertical);
        }
    }
}

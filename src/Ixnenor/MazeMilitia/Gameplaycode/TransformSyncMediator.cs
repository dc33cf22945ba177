using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Connects a player's TransformSync with the Photon relay on the same object: the local
    /// player's position and rotation go out through it, another device's come in. Without a
    /// relay nothing is sent.
    /// </summary>
    public class TransformSyncMediator
    {
        private ITransformSyncParticipant _local;
        private TransformSyncPhoton _networked;

        /// <summary>Only the turn about the vertical axis is sent, not the whole rotation.</summary>
        public bool RotationCompressed { get; set; }

        private TransformSyncMediator(ITransformSyncParticipant local, bool rotationCompressed)
        {
            _local = local;
            _local.Mediator = this;
            RotationCompressed = rotationCompressed;
            _networked = ((Component)local).GetComponent<TransformSyncPhoton>();
            if (_networked != null)
            {
                _networked.Mediator = this;
            }
        }

        public static void CreateInstance(ITransformSyncParticipant local, bool rotationCompressed)
        {
            new TransformSyncMediator(local, rotationCompressed);
        }

        public bool IsLocalPlayer()
        {
            return (_networked == null ? PlayerNetworkIdentity.IsLocalPlayer(_local) : _networked.IsLocalPlayer()) && !_local.IsAI;
        }

        public void SendSyncData()
        {
            if (_networked != null)
            {
                _networked.SendSyncData(RotationCompressed);
            }
        }

        public void SendSyncData(float verticalRotation)
        {
            if (_networked != null)
            {
                _networked.SendSyncData(verticalRotation, RotationCompressed);
            }
        }

        /// <summary>Received from the relay: handed to the local participant.</summary>
        public void SetTargetTransformData(Vector3 pos, Quaternion rot)
        {
            ((TransformSync)_local).SetTargetTransformData(pos, rot);
        }

        public void SetTargetTransformData(Vector3 pos, float yRot)
        {
            _local.SetTargetTransformData(pos, yRot);
        }

        public void SetTargetTransformData(Vector3 pos, float xRot, float yRot)
        {
            _local.SetTargetTransformData(pos, xRot, yRot);
        }
    }
}

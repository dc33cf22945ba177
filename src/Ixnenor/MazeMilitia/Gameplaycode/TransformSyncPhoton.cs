using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The Photon relay of a player's transform: the local player's position with its turn (or
    /// whole rotation) and aim goes to the other devices' copies, where it becomes the target
    /// their TransformSync moves to.
    /// </summary>
    public class TransformSyncPhoton : Photon.PunBehaviour
    {
        public TransformSyncMediator Mediator { get; set; }

        public bool IsLocalPlayer()
        {
            return photonView.isMine;
        }

        public void SendSyncData(bool rotationCompressed)
        {
            if (rotationCompressed)
            {
                photonView.RPC("ReceiveTransformData", PhotonTargets.Others, transform.position, transform.eulerAngles.y);
            }
            else
            {
                photonView.RPC("ReceiveTransformData", PhotonTargets.Others, transform.position, transform.rotation);
            }
        }

        public void SendSyncData(float verticalRotation, bool rotationCompressed)
        {
            if (rotationCompressed)
            {
                photonView.RPC("ReceiveTransformData", PhotonTargets.Others, transform.position, verticalRotation, transform.eulerAngles.y);
            }
            else
            {
                SendSyncData(false);
            }
        }

        [PunRPC]
        void ReceiveTransformData(Vector3 pos, Quaternion rot)
        {
            Mediator.SetTargetTransformData(pos, rot);
        }

        [PunRPC]
        void ReceiveTransformData(Vector3 pos, float yRot)
        {
            Mediator.SetTargetTransformData(pos, yRot);
        }

        [PunRPC]
        void ReceiveTransformData(Vector3 pos, float xRot, float yRot)
        {
            Mediator.SetTargetTransformData(pos, xRot, yRot);
        }
    }
}

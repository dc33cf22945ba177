using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A player's transform sync as its mediator and itself call it: the local player's sends and
    /// the targets received for another device's player.
    /// </summary>
    public interface ITransformSyncParticipant : IPlayerParticipant
    {
        TransformSyncMediator Mediator { get; set; }
        bool IsAI { get; set; }
        bool RotationCompressed { get; set; }

        void SetTargetTransformData(Vector3 pos, float yRot);
        void SetTargetTransformData(Vector3 pos, float xRot, float yRot);
        void SendSyncData(float verticalRotation);
        void StopTransformDataTransmission();
    }
}

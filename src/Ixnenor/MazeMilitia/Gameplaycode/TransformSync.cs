/*
 * Keeps one player's transform in step across the network. On the local player, a coroutine sends
 * sync data through the Mediator sendRate times a second. On remote copies, received positions and
 * rotations become targets that Update eases toward each frame. A position change on a dead remote
 * player respawns it, but only once 4 seconds have passed since its death. The Mediator must
 * exist, since IsLocalPlayer asks it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class TransformSync : MonoBehaviour, ITransformSyncParticipant
    {
        public Transform myTransform;
        /// <summary>
        /// Sends per second; Start turns 20 into a 0.05 second interval.
        /// </summary>
        public float sendRate = 20f;
        public float smoothTime = 5f;
        public PlayerManager playerManager;

        [SerializeField]
        bool _isAi;

        float sendInterval;
        CoroutineHandle _dataSenderCoroutine;

        public bool printLog;

        /// <summary>
        /// Passed to the Mediator when it is created, and forwarded again whenever
        /// RotationCompressed is set.
        /// </summary>
        [SerializeField]
        bool _rotationCompressed = true;

        float _deltaTime;

        #region ITransformSyncParticipant implementation
        public TransformSyncMediator Mediator {
            get; set;
        }
        public bool IsAI{
            get{return _isAi;}
            set{ _isAi = value; }
        }
        public bool RotationCompressed {
            get
            {
                return _rotationCompressed;
            }
            set
            {
                _rotationCompressed = value;

                if (Mediator != null)
                {
                    Mediator.RotationCompressed = value;
                }
            }
        }

        /// <summary>
        /// Blocks respawning from incoming positions until DeadPlayerRespawnTimeOut allows it again
        /// 4 seconds later.
        /// </summary>
        public void OnPlayerDead()
        {
            respawnAllowed = false;
            Timing.RunCoroutine(DeadPlayerRespawnTimeOut().CancelWithDestroy(gameObject));
        }

        public bool IsLocalPlayer(){
            return Mediator.IsLocalPlayer();
        }

        public void StartTransformDataTransmission(){
            if(IsLocalPlayer()){
                // Runs in the LateUpdate segment; the handle is kept so
                // StopTransformDataTransmission can kill it.
                _dataSenderCoroutine = Timing.RunCoroutine(TransformDataTransmiterCoroutine().CancelWithDestroy(gameObject),Segment.LateUpdate);
            }
        }

        public void StartReceivingTransformSync(){
            if(!IsLocalPlayer()){
                // Disabling the component stops Update, so a remote copy stops easing while
                // receiving is off.
                this.enabled = true;
            }
        }

        public void StopReceivingTransformSync(){
            if(!IsLocalPlayer()){
                this.enabled = false;
            }
        }

        public void StopTransformDataTransmission(){
            if(IsLocalPlayer()){
                Timing.KillCoroutines(_dataSenderCoroutine);
            }
        }
        #endregion

        void SyncTransformData(){
            _deltaTime = Time.deltaTime;
            // This is exponential easing. At 60 frames per second with smoothTime 5, the fraction
            // is about 0.083, so each frame closes roughly 8% of the remaining gap. Lerp clamps
            // the fraction at 1, so a long frame snaps straight to the target.
            _currentPosition = Vector3.Lerp(_currentPosition, _targetPosition, _deltaTime*smoothTime);
            _currentRotation = Quaternion.Lerp(_currentRotation, _targetRotation, _deltaTime*smoothTime);

            myTransform.position = _currentPosition;
            myTransform.rotation = _currentRotation;
        }

        public void SetTargetTransformData(Vector3 pos, Quaternion rot){
            _receivedOnce = true;
            // Easing restarts from where the object is now, not from the previous target.
            _currentPosition = myTransform.position;
            _currentRotation = myTransform.rotation;

            _targetPosition = pos;
            _targetRotation = rot;

            // A moved position respawns a dead remote player, but only once the death timeout has
            // set respawnAllowed again.
            if(!_currentPosition.Equal(_targetPosition)){
                if(!playerManager.IsAlive() && respawnAllowed){
                    playerManager.RespawnPlayer();
                }
            }

        }
        public void SetTargetTransformData(Vector3 pos, float yRot){
            _receivedOnce = true;
            _currentPosition = myTransform.position;
            _currentRotation = myTransform.rotation;

            _targetPosition = pos;

            if(!_currentPosition.Equal(_targetPosition)){
                if(!playerManager.IsAlive() && respawnAllowed){
                    // If this player should resurrect
                    playerManager.RespawnPlayer();
                    playerManager.ShowPlayer();
                }
            }

            // Only the y angle is replaced in this form; x and z keep their current values.
            _currentEulerAngles = _currentRotation.eulerAngles;
            _targetRotation = Quaternion.Euler(_currentEulerAngles.x, yRot, _currentEulerAngles.z);

        }

        public void SetTargetTransformData(Vector3 pos, float xRot, float yRot){
            SetTargetTransformData(pos,yRot);

            // xRot does not touch this transform; it is handed to
            // playerManager.SetVerticalRotationForThirdPersonPlayer.
            playerManager.SetVerticalRotationForThirdPersonPlayer(xRot);
        }

        public void SendSyncData(){
            Mediator.SendSyncData();
        }

        public void SendSyncData(float verticalRotation){
            Mediator.SendSyncData(verticalRotation);
        }

        void Awake(){
            myTransform = GetComponent<Transform>();
            TransformSyncMediator.CreateInstance(this, RotationCompressed);
        }

        IEnumerator<float> TransformDataTransmiterCoroutine(){
            while(true){
                // Sends the local x angle of the vertical-rotation transform. The loop ends only
                // when the coroutine is killed or the object is destroyed.
                SendSyncData(playerManager.playerVerticalRotation.myTransform.localEulerAngles.x);
                yield return Timing.WaitForSeconds(sendInterval);
            }
        }

        IEnumerator<float> DeadPlayerRespawnTimeOut(){
            
            respawnAllowed = false;
            yield return Timing.WaitForSeconds(4f);
            respawnAllowed = true;
        }

        bool _receivedOnce;
        bool respawnAllowed=true;

        /// <summary>
        /// Seeds current and target with the present pose so easing begins from rest. After one
        /// frame, it starts transmission and subscribes OnPlayerDead to playerDied.
        /// </summary>
        IEnumerator Start(){
            sendInterval = 1f/sendRate;

            _currentRotation = myTransform.rotation;
            _currentPosition = myTransform.position;

            _targetRotation = _currentRotation;
            _targetPosition = _currentPosition;

            yield return null;
            StartTransformDataTransmission();
            playerManager.playerDied += OnPlayerDead;
        }

        void Update(){
            // Remote copies leave the transform alone until the first target has arrived.
            if(IsLocalPlayer() || !_receivedOnce){
                return;
            }

            if(printLog){
                DebugHelper.Log(gameObject.name);
            }

            SyncTransformData(); 
        }

        void OnDestroy(){
            StopTransformDataTransmission();
        }

        float reciprocalOfSendInterval;
    }
}

using System.Collections;
using torrelio.ui.mazemilitia;
using MovementEffects;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Controls the player's animation state
    /// </summary>
    public class PlayerAnimationController : MonoBehaviour, IPlayerAnimationControllerParticipant
    {
        /// <summary>
        /// true if player is an AI
        /// </summary>
        [SerializeField]
        private bool _isAi = false;

        /// <summary>
        /// Player's animation controller.
        /// </summary>
        [SerializeField]
        private Animator _currentAnimator;

        /// <summary>
        /// PlayerManager
        /// </summary>
        public PlayerManager playerManager;

        /// <summary>
        /// Legs layer animation state
        /// </summary>
        private AnimatorStateInfo _currentLegsLayerAnimatorState;

        /// <summary>
        /// Rifle action layer animation state.
        /// </summary>
        private AnimatorStateInfo _currentRifleActionsLayerAnimatorState;

        private int _horizontalLocomotionHash;

        private int _verticalLocomotionHash;

        /// <summary>
        /// Locomotion animation hash
        /// </summary>
        private int _locomotionHash;

        /// <summary>
        /// Idle animation hash.
        /// </summary>
        private int _idleHash;

        /// <summary>
        /// Shooting animation hash.
        /// </summary>
        private int _shootingHash;

        /// <summary>
        /// Is animation currently being transition.
        /// </summary>
        private bool _isAnimationBeingTransited;

        /// <summary>
        /// Animations are not indentical on all avatar types so it becomes random. this field is set to avoid it
        /// </summary>
        private bool _isLocomotionAnimationSet;

        /// <summary>
        /// Animations are not indentical on all avatar types so it becomes random. this field is set to avoid it
        /// </summary>
        private bool _isIdleAnimationSet;

        /// <summary>
        /// The current animator attached to the player nearHeadBone animator.
        /// </summary>
        private RuntimeAnimatorController _currentRuntimeAnimatorController;

        private float _lastHorizontalValue = 0;

        private float _lastVerticalValue = 0;

        public float differenceThreshold = 0.1f;


        private float _tempHorizontalDifference = 0;

        private float _tempVerticalDifference = 0;

        public PlayerAnimationControllerMediator Mediator { get;  set; }

        /// <summary>
        /// The animator is always read through playerManager's fpsController head animator, not the
        /// serialized _currentAnimator field, so playerManager must be set before any animation
        /// call.
        /// </summary>
        public Animator CurrentAnimator { get { return playerManager.fpsController.headAnimator; } }

        public bool IsAI
        {
            get { return _isAi; }
            set { _isAi = value; }
        }


        #region Player Events
        public void OnPlayerDied()
        {
        }

        public void OnGameRestart() {
        }

        public void OnPlayerSpawned() {
            OnGameRestart();
        }
        #endregion

        /// <summary>
        /// Returns whether the player is local or remote.
        /// </summary>
        /// <returns></returns>
        public bool IsLocalPlayer() {
            return Mediator.IsLocalPlayer();
        }

        /// <summary>
        /// Sets the runtime animator controller
        /// </summary>
        /// <param name="runtimeAnimatorController"></param>
        public void SetRunTimeAnimatorController(RuntimeAnimatorController runtimeAnimatorController) {
            // Only stores the controller. The reset clears the idle and locomotion latches, so the
            // next SetAnimation call fires its trigger again.
            _currentRuntimeAnimatorController = runtimeAnimatorController;
            ResetAnimations();
        }

        /// <summary>
        /// Jumps like animation
        /// </summary>
        /// <param name="jumpTrigger"></param>
        public void StartJumpAnimation(string jumpTrigger)
        {
            CurrentAnimator.SetTrigger(jumpTrigger);
        }

        /// <summary>
        /// Stops player animation
        /// </summary>
        public void StopAnimation() {
            // Speed 0 freezes the pose. ResetAnimations is what sets speed back to 1.
            CurrentAnimator.speed = 0;
            _currentRuntimeAnimatorController = CurrentAnimator.runtimeAnimatorController;
        }

        /// <summary>
        /// Starts animation
        /// </summary>
        public void StartAnimation() {
        }

        /// <summary>
        /// Resets the animations according to the weapon.
        /// </summary>
        public void ResetAnimations() {
            if (CurrentAnimator != null)
            {
                // This undoes StopAnimation and StartDeadAnimation by setting speed back to 1 and
                // layer 1 back to full weight. Rebind returns the animator to its default state,
                // so both latches are cleared to let the next idle or locomotion trigger fire.
                CurrentAnimator.speed = 1;
                SetAnimationLayerWeight(1, 1);
                _isLocomotionAnimationSet = false;
                _isIdleAnimationSet = false;
                CurrentAnimator.Rebind();
            }
        }

        /// <summary>
        /// Sets animation layer weight
        /// </summary>
        public void SetAnimationLayerWeight(int layerNum, float weight) {
            // On an object inactive in the hierarchy the weight is not applied at all, so it keeps
            // its old value after activation.
            if (CurrentAnimator.gameObject.activeInHierarchy) {
                CurrentAnimator.SetLayerWeight(layerNum, weight);
            }
        }

        /// <summary>
        /// Trigger animation
        /// </summary>
        /// <param name="trigger"></param>
        public void TriggerAnimation(string trigger)
        {
            ChangeAnimationClientMethod(trigger);
        }

        /// <summary>
        /// Starts the dead animation.
        /// </summary>
        public void StartDeadAnimation() {
            // Layer 1 weight 0 keeps the upper layer from overriding the death pose until
            // ResetAnimations restores it.
            SetAnimationLayerWeight(1, 0);
            DebugHelper.Log("Animating to death", GetType().Name);
            CurrentAnimator.SetTrigger("Dead");
        }

        /// <summary>
        /// Play reloading animations
        /// </summary>
        public void StartReloadingAnimation() {
            if (CurrentAnimator != null) {
                TriggerAnimation("Reload");
            }
        }

        /// <summary>
        /// Starts playing shoot animation
        /// </summary>
        public void StartShootAnimation() {
            CurrentAnimator.SetTrigger("Shoot");
        }

        /// <summary>
        /// Plays winning celebration animatin
        /// </summary>
        public void StartWinningCelebration() {
            TriggerAnimation("Win");
        }

        /// <summary>
        /// Updates locomotion and idle animation state.
        /// </summary>
        /// <param name="horizontal"></param>
        /// <param name="vertical"></param>
        public void SetAnimation(float horizontal, float vertical) {
            // Only the local player drives state from input. Remote players get parameters through
            // SetReceivedAnimationParameterValues and triggers through ChangeAnimation.
            if (IsLocalPlayer())
            {
                _currentLegsLayerAnimatorState = CurrentAnimator.GetCurrentAnimatorStateInfo(0);

                if (horizontal == 0 && vertical == 0) {
                    // During a transition the target state is checked rather than the current one,
                    // so no trigger fires while the animator is already heading to idle.
                    if (CurrentAnimator.IsInTransition(0)) {
                        if (CurrentAnimator.GetNextAnimatorStateInfo(0).fullPathHash != _idleHash) {
                            SetIdleAnimationState();
                        }
                    }
                    else {
                        if (_currentLegsLayerAnimatorState.fullPathHash != _idleHash) {
                            SetIdleAnimationState();
                        }
                    }
                }
                else {
                    // Same check as for idle, against the locomotion state.
                    if (CurrentAnimator.IsInTransition(0)) {
                        if (CurrentAnimator.GetNextAnimatorStateInfo(0).fullPathHash != _locomotionHash) {
                            SetLocomotionAnimationState();
                        }
                    }
                    else {
                        if (_currentLegsLayerAnimatorState.fullPathHash != _locomotionHash) {
                            SetLocomotionAnimationState();
                        }
                    }
                }

                SendAnimationParametersClientMethod(horizontal, vertical);
                SetAnimationParameters(horizontal, vertical);
            }
        }

        /// <summary>
        /// Sets the horizontal and vertical value for blend tree to update remote player movement directions
        /// </summary>
        /// <param name="horizontal"></param>
        /// <param name="vertical"></param>
        public void SetReceivedAnimationParameterValues(float horizontal, float vertical)
        {
            // Ignored for the local player, so network values never overwrite its own input.
            if (IsLocalPlayer() == false)
            {
                SetAnimationParameters(horizontal, vertical);
            }
        }

        public void ChangeAnimation(string trigger) {
            // Only remote copies act on received triggers, because the local player has already
            // set them itself.
            if (!IsLocalPlayer())
            {
                playerManager.weaponManager.TriggerStateChange(trigger);
            }
        }

        public void ChangeAnimationClientMethod(string trigger)
        {
            Mediator.ChangeAnimationClientMethod(trigger);
        }

        public void SendAnimationParametersClientMethod(float horizontal, float vertical)
        {
        }

        private void SetAnimationParameters(float horizontal, float vertical)
        {
            // These names must match the float parameters of the blend tree in the controller.
            CurrentAnimator.SetFloat("ver", vertical);
            CurrentAnimator.SetFloat("hor", horizontal);
        }

        /// <summary>
        /// Normalize the angle between 0 and 90
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        private float NormalizeAngle0To90(float angle) {
            // Folds an angle in -180..180 into 0..90. For example, 120 gives 60, -120 gives 60,
            // -30 gives 30 and 45 stays 45. Values outside -180..180 are not folded, so 270 gives
            // -90.
            if (angle > 90)
                angle = 180f - angle;
            else if (angle < -90)
                angle = 180f + angle;
            else if (angle >= -90 && angle < 0) angle *= -1;

            return angle;
        }


        private void SetLocomotionAnimationState() {
            // This latch sets and broadcasts the trigger once per switch to locomotion. It also
            // clears the idle latch, so the next stop fires idle again.
            if (!_isLocomotionAnimationSet) {
                _isLocomotionAnimationSet = true;
                _isIdleAnimationSet = false;
                CurrentAnimator.SetTrigger("Locomotion");
                ChangeAnimationClientMethod("Locomotion");
            }
        }

        private void SetIdleAnimationState() {
            // This is the idle counterpart of the locomotion latch, and it re-arms locomotion.
            if (!_isIdleAnimationSet) {
                _isIdleAnimationSet = true;
                _isLocomotionAnimationSet = false;
                CurrentAnimator.SetTrigger("Idle");
                ChangeAnimationClientMethod("Idle");
            }
        }

        private void Awake() {
            // The mediator is created in Awake so IsLocalPlayer and the client methods work before
            // Start runs.
            PlayerAnimationControllerMediator.CreateInstance(this);
        }

        private IEnumerator Start() {
            // These are full path hashes, so the layer and state names must match the controller
            // exactly. They stay 0 until Start runs.
            _locomotionHash = Animator.StringToHash("LegsLayer.Locomotion");
            _idleHash = Animator.StringToHash("LegsLayer.Idle");
            _shootingHash = Animator.StringToHash("RifleActions.assault_combat_shoot_burst");
            // The restart event is only subscribed after two seconds, so a restart raised earlier
            // is not received.
            yield return new WaitForSeconds(2);
            GameManager.gameRestart += OnGameRestart;
        }

        private void OnDestroy() {
            // Removing a handler that was never added has no effect, so this also works when the
            // object is destroyed within the first two seconds.
            GameManager.gameRestart -= OnGameRestart;
        }
    }
}

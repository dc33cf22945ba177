using System;
using CnControls;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The first-person character controller on the player root. For the local player the
    /// on-screen sticks move it (CnHorizontal, CnVertical), turn it (CnHorizontal1) and tilt its
    /// view (CnVertical1, through PlayerVerticalRotation); the Jump button jumps and the Crouch
    /// button crouches or stands. Its rigidbody keeps it on the floor and out of the walls.
    /// </summary>
    public class playercontroller : MonoBehaviour
    {
        public const string CrouchButton = "Crouch";

        public PlayerManager player;
        public Rigidbody body;
        public Animator headAnimator;
        public AudioSource[] movementSounds;          // Footsteps, jump and landing.
        public float speed = 5f;                      // Metres a second at full stick.
        public float turnSpeed = 120f;                // Degrees a second at full stick.
        public float jumpSpeed = 5f;
        public float crouchSpeedFactor = 0.5f;
        public float speedIncreaseTime = 0.25f;       // Seconds from standing to full speed.
        public bool canclimb = true;                  // False while a weapon reloads.
        public bool isCrouching;

        /// <summary>Raised each frame the movement stick is off centre, with its x and y.</summary>
        public Action<float, float> movementInputDetected;

        private float _speedFactor;
        private bool _isGrounded;

        /// <summary>Sound effects on or off for the player's own movement sounds.</summary>
        public void OnSfxSettingsChanged(bool on)
        {
            for (int i = 0; i < movementSounds.Length; i++)
            {
                movementSounds[i].mute = !on;
            }
        }

        /// <summary>A speed bonus, in percent: 10 makes the player a tenth faster.</summary>
        public void IncreaseSpeedBy(float percentage)
        {
            speed *= 1f + percentage / 100f;
        }

        public bool IsGrounded()
        {
            return _isGrounded;
        }

        private void Update()
        {
            if (!player.IsLocalPlayer() || !player.IsAlive())
            {
                return;
            }

            float x = CnInputManager.GetAxis(Constants.CnHorizontalInputString);
            float y = CnInputManager.GetAxis(Constants.CnVerticalInputString);
            bool moving = x != 0f || y != 0f;
            if (moving && movementInputDetected != null)
            {
                movementInputDetected(x, y);
            }
            _speedFactor = Mathf.Clamp01(_speedFactor + (moving ? 1f : -1f) * Time.deltaTime / speedIncreaseTime);

            transform.Rotate(new Vector3(0f, CnInputManager.GetAxis(Constants.CnHorizontal1InputString) * turnSpeed * Time.deltaTime, 0f));
            Vector3 move = (transform.right * x + transform.forward * y) * (speed * _speedFactor * (isCrouching ? crouchSpeedFactor : 1f));
            body.velocity = new Vector3(move.x, body.velocity.y, move.z);

            RaycastHit hit;
            bool wasGrounded = _isGrounded;
            _isGrounded = Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out hit, 0.2f);
            if (_isGrounded && !wasGrounded)
            {
                headAnimator.SetTrigger(Constants.JumpLandString);
            }
            if (_isGrounded && CnInputManager.GetButtonDown(Constants.JumpString))
            {
                body.velocity = new Vector3(body.velocity.x, jumpSpeed, body.velocity.z);
                _isGrounded = false;
                isCrouching = false;
                player.Jump();
            }
            if (CnInputManager.GetButtonDown(CrouchButton))
            {
                isCrouching = !isCrouching;
                player.Crouching(isCrouching);
            }

            player.animationController.SetAnimation(x, y);
        }

        private void LateUpdate()
        {
            if (player.IsLocalPlayer() && player.IsAlive())
            {
                player.playerVerticalRotation.LateUpdateCall(transform);
                player.SetVerticalRotationForThirdPersonPlayer(player.playerVerticalRotation.myTransform.localEulerAngles.x);
            }
        }
    }
}

/*
 * Drives a character's locomotion animator from the player's measured movement and keeps crouch,
 * climb and aim IK in step with player events. Initialize must run once with player set: it
 * installs a per-instance copy of the override controller and subscribes to the player's movement,
 * vertical rotation, death and respawn events, which OnDestroy removes. Each LateUpdate projects
 * the player's displacement onto the right and forward (or up while climbing) axes, smooths it
 * into a velocity, and writes rate-limited blend values through SetAnimationParams.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
	using RootMotion.FinalIK;
	using UnityEngine;

	public partial class ThirdPersonAnimationController : MonoBehaviour
	{
		public Transform myTransform;
		public Animator animator;
		public AnimatorOverrideController overrideController;
		public bool isAimIkToggleEnabled;
		public PlayerManager player;
		public Transform aimTargets;
		public AimIK aimIk;
		public Transform rootBone;
		public Transform rightHandWeapons;
		public Transform leftHandWeapons;
		/// <summary>
		/// Speed that maps to a blend value of 1 sideways and forward; backward movement divides by
		/// half of yThreshold, so it reaches full blend at half the speed.
		/// </summary>
		public float xThreshold = 1.5f;
		public float yThreshold = 1.5f;
		public float crouchPosition = 0.7f;
		public float normalPosition = 0.8f;
		private int crouchingId;
		private int jumpId;
		private int climbId;
		private float _speedIncreaseTime;
		private bool _isRegisteredOnce;
		private bool crouching;
		private bool climbing;
		private bool aimIkState;
		private Vector2 deltaPosition;
		private Vector2 smoothDeltaPosition;
		private Vector2 velocity;
		private float _deltaTime;
		private float dx;
		private float dy;
		private float xValue;
		private float yValue;
		private float lastxValue;
		private float lastyValue;
		private float valueDifference;
		private float _lastUpdateTime;

		/// <summary>
		/// Changes up to this size are not written; changes above the threshold differences below
		/// are not applied whole but stepped by maxYIncrement or maxXIncrement toward the target.
		/// </summary>
		public float minDifferenceToUpdateAnimator = 0.01f;
		public float ythresholdDifferenceToUpdateAnimator = 0.1f;
		public float xthresholdDifferenceToUpdateAnimator = 0.1f;
		public float maxXValue = 1.25f;
		public float maxYValue = 1.25f;
		public float updateTime = 0.033333f;
		public float maxXIncrement;
		public float maxYIncrement;

		public ThirdPersonAnimationController()
		{
			crouchingId = Animator.StringToHash("crouch");
			jumpId = Animator.StringToHash("jump");
			climbId = Animator.StringToHash("climbladder");
			_lastPosition = Vector3.zero;
			smoothDeltaPosition = Constants.vector3Zero;
		}

		/// <summary>
		/// With the toggle on, aim IK runs only while there is sideways input: any nonzero xInput
		/// enables it and zero disables it.
		/// </summary>
		private void OnMovementDetected(float xInput, float yInput)
		{
			if (isAimIkToggleEnabled && aimIk != null)
			{
				if (aimIk.enabled != !(xInput == 0))
				{
					aimIk.enabled = !(xInput == 0);
				}
			}
		}

		/// <summary>
		/// Climbing(false) restores the aim IK state saved when a climb began, and
		/// EnableAimIk(false) then overrides it, so aim IK ends up off after death.
		/// </summary>
		private void OnPlayerDied()
		{
			if (gameObject.activeInHierarchy)
			{
				Crouching( false );
				Climbing( false );
				EnableAimIk( false );
			}
		}

		public void OnGameRestart()
		{
			DebugHelper.Log(gameObject);
			if (gameObject.activeInHierarchy)
			{
				EnableAimIk( true );
				Crouching( false );
			}
		}

		private void OnPlayerSpawned()
		{
			if (gameObject.activeInHierarchy)
			{
				OnGameRestart();
			}
		}

		private void OnVerticalRotationReceived(float verticalRotation)
		{
			aimTargets.localRotation = Quaternion.Euler( verticalRotation, 0, 0 );
		}

		public void SetRuntimeAnimatorController(RuntimeAnimatorController runTimeAnimatorController)
		{
			animator.runtimeAnimatorController = runTimeAnimatorController;
			//invoke because the animator state id changes according to the transform group order
			this.InvokeActionCancelOnDestroy( () =>
				{
					Crouching( crouching );
				}, 0.1f );
		}

		public void SetDefaultRuntimeAnimatorController()
		{
			if (animator.runtimeAnimatorController != overrideController)
			{
				animator.runtimeAnimatorController = overrideController;
				this.InvokeActionCancelOnDestroy( () =>
					{
						Crouching( crouching );
					}, 0.1f );
			}
		}

		public void EnableAimIk(bool isEnable)
		{
			if (aimIk != null)
			{
				if (aimIk.enabled != isEnable)
				{
					aimIk.enabled = isEnable;
				}
			}
		}

		public void SetTrigger(string trigger)
		{
			if (animator.gameObject.activeInHierarchy)
			{
				animator.SetTrigger( trigger );
			}
		}

		public void SetFloat(string key, float value)
		{
			if (animator.gameObject.activeInHierarchy)
			{
				animator.SetFloat( key, value );
			}
		}

		public void SetFloat(int key, float value)
		{
			if (animator.gameObject.activeInHierarchy)
			{
				animator.SetFloat( key, value );
			}
		}

		public void SetBool(string key, bool value)
		{
			if (animator.gameObject.activeInHierarchy)
			{
				animator.SetBool( key, value );
			}
		}

		public void SetBool(int key, bool value)
		{
			if (animator.gameObject.activeInHierarchy)
			{
				animator.SetBool( key, value );
			}
		}

		public void Crouching(bool start)
		{
			SetBool( crouchingId, start );
			crouching = start;
			CorrectRootBonePosition( crouching );
		}

		public void CorrectRootBonePosition(bool crouching)
		{
		}

		public void Jump()
		{
			SetBool( jumpId, true );
			Crouching( false );
		}

		public void Climbing(bool start)
		{
			climbing = start;
			SetBool( climbId, start );
			// Layer 1 weight drops to 0 while climbing and returns to 1 afterwards; both hand
			// weapon holders are hidden for the climb.
			animator.SetLayerWeight( 1, (start ? 0 : 1) );
			rightHandWeapons.gameObject.SetActive( !start );
			leftHandWeapons.gameObject.SetActive( !start );
			// Disable Aim as it is an aiming layer
			if (start)
			{
				// The pre-climb state is saved so that ending the climb restores it; ending
				// without a prior start restores aimIkState as last set, which is false at first.
				aimIkState = aimIk.enabled;
				aimIk.enabled = false;
			}
			else
			{
				aimIk.enabled = aimIkState;
			}
		}

		public void Initialize()
		{
			aimIk = GetComponent<AimIK>();
			if (animator == null)
			{
				animator = GetComponent<Animator>();
			}
			animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;

			// Each character gets its own copy, so runtime overrides on it do not change the
			// shared asset; the copy is stored back into overrideController for
			// SetDefaultRuntimeAnimatorController to compare against.
			AnimatorOverrideController animatorOverrideController = Instantiate( overrideController );
			animator.runtimeAnimatorController = animatorOverrideController;

			_speedIncreaseTime = player.fpsController.speedIncreaseTime;
			overrideController = animatorOverrideController;

			player.fpsController.movementInputDetected += OnMovementDetected;
			player.verticalRotationReceived += OnVerticalRotationReceived;
			player.playerDied += OnPlayerDied;
			player.playerRespawned += OnPlayerSpawned;
		}

		/// <summary>
		/// Clamps both values to the max range, records them as the last written values and stamps
		/// _lastUpdateTime, which restarts the updateTime throttle in LateUpdate.
		/// </summary>
		void SetAnimationParams()
		{
			_lastUpdateTime = Time.time;

			xValue = FastImplementations.Clamp( xValue, -maxXValue, maxXValue );
			yValue = FastImplementations.Clamp( yValue, -maxYValue, maxYValue );
			lastxValue = xValue;
			lastyValue = yValue;

			// Example: a yValue of 0.3 while crouching is written as 1.2; the clamp runs first,
			// and the stored last value stays unscaled.
			animator.SetFloat( Constants.XFloatId, xValue * ((crouching || climbing) ? 4 : 1) );
			animator.SetFloat( Constants.YFloatId, yValue * ((crouching || climbing) ? 4 : 1) );
		}

		#region Unity Methods
		void Awake()
		{
			myTransform = transform;
			_lastUpdateTime = Time.time;
		}

		void LateUpdate()
		{
			if (player != null)
			{
				// Zero marks a position not yet recorded, so the first pass only stores a start
				// point instead of measuring a delta from the origin.
				if (_lastPosition == Constants.vector3Zero)
				{
					_lastPosition = player.transform.position;
					return;
				}

				if (player.IsAlive() && animator.enabled)
				{
					// At most one pass per updateTime after the last animator write, which is
					// about 30 per second with the default. A skipped frame still records the
					// position, so a pass measures one frame's movement.
					if (Time.time - _lastUpdateTime < updateTime)
					{
						_lastPosition = player.transform.position;
						return;
					}
					 
					_deltaTime = Time.deltaTime;
					_playerPosition = player.transform.position;
					worldDeltaPosition = _playerPosition;
					worldDeltaPosition.x -= _lastPosition.x;
					worldDeltaPosition.y -= _lastPosition.y;
					worldDeltaPosition.z -= _lastPosition.z;
					dx = FastImplementations.Dot( player.transform.right, worldDeltaPosition );
					// While climbing, movement is measured along the player's up axis instead of
					// forward, so ladder ascent drives the y blend.
					dy = FastImplementations.Dot( climbing ? player.transform.up : player.transform.forward, worldDeltaPosition );

					deltaPosition.x = dx;
					deltaPosition.y = dy;
					// The lerp factor is min(1, dt / 0.15): at a dt of 0.033 it moves 22% toward
					// the new delta each pass, and a frame of 0.15 s or longer takes the raw
					// delta.
					smoothDeltaPosition = FastImplementations.V2Lerp( smoothDeltaPosition, deltaPosition, FastImplementations.Min( 1.0f, _deltaTime / 0.15f ) );

					if (_deltaTime > 0.00001f)
					{
						velocity = smoothDeltaPosition;
						velocity.x /= _deltaTime;
						velocity.y /= _deltaTime;
					}

					xValue = velocity.x / xThreshold;
					// Example: once smoothing settles, moving forward 0.05 per frame at a dt of
					// 0.02 gives 2.5 per second and yValue 2.5 / 1.5 ≈ 1.67, later clamped to
					// 1.25; the same speed backward divides by 0.75.
					yValue = velocity.y / ((velocity.y > 0) ? yThreshold : yThreshold / 2);

					valueDifference = FastImplementations.Abs( yValue - lastyValue);
					if (valueDifference > minDifferenceToUpdateAnimator)// For avoid jittering in animation, do not set value so often
					{
						// Large jumps are spread over several writes: with yValue 0.9, lastyValue
						// 0.2 and maxYIncrement 0.05, this write sends 0.25.
						if (valueDifference > ythresholdDifferenceToUpdateAnimator)
						{
							yValue = lastyValue + (maxYIncrement) * (yValue < lastyValue ? -1 : 1);
						}
						SetAnimationParams();
					}
					else
					{
						// X is checked only when y changed too little to be written, so one pass
						// writes at most once and a y change takes precedence.
						valueDifference = FastImplementations.Abs( xValue - lastxValue );
						if (valueDifference > minDifferenceToUpdateAnimator)// For avoid jittering in animation, do not set value so often
						{
							if (valueDifference > xthresholdDifferenceToUpdateAnimator)
							{
								xValue = lastxValue + (maxXIncrement)*(xValue < lastxValue ? -1 : 1);
							}
							
							SetAnimationParams();
						}
					}
					// A pass advances it, as a skipped frame does.
					_lastPosition = _playerPosition;
				}
			}
		}

		void OnDestroy()
		{
			if (player != null)
			{
				player.fpsController.movementInputDetected -= OnMovementDetected;
				player.playerDied -= OnPlayerDied;
				player.playerRespawned -= OnPlayerSpawned;
				player.verticalRotationReceived -= OnVerticalRotationReceived;
			}
		}

		#endregion
	}
}

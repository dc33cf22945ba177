using UnityEngine;
using RootMotion.FinalIK;

namespace Ixnenor.MazeMilitia.Gameplaycode {
	public partial class CharacterBodyControllerUsingIK : MonoBehaviour {
		#region Public Variables
		[Range( 0f, 1f )]
		public float aimWeight = 1f;
		// Weight of AimIK and LookAtIK2 solvers.
		[Range( 0f, 1f )]
		public float sightWeight = 1f;
		// Weight of turning the character to face the direction of the gun.
		[Range( 0f, 180f )]
		public float maxAngle = 80f;
		// Will animate the hand effectors in Update if set to false. (If true, in LateUpdate)
		public bool animatePhysics;
		public Transform myTransform;
		public Transform currentGun;
		public Transform gunTarget;
		public FullBodyBipedIK fbbIk;
		public AimIK aimIk;
		public BipedIK bipedIk;
		public RootMotion.CameraControllerFPS currentCamera;
		public Transform aimTarget;
		#endregion Public Variables

		#region Private Variables
		private float sVel;
		// Velocity for smoothing the sight weight.
		private bool updateFrame;
		#endregion Private Variables


		#region Private Methods
		// Point the gun using AimIK
		private void Aiming() {
			// The AimIK solver is updated by hand here, not by its own component.
			if( aimWeight <= 0f ) return;

			// If aimIK is affecting the camera, undo that using this cache.
			Quaternion cameraRotationCache = currentCamera.transform.rotation;

			// Aims 10 units along aimTarget's forward, so its direction matters, not just its
			// position.
			aimIk.solver.IKPosition = aimTarget.transform.position + aimTarget.transform.forward * 10.0f;
			aimIk.solver.IKPositionWeight = aimWeight;
			aimIk.solver.Update();

			currentCamera.transform.rotation = cameraRotationCache;
		}

		// Rotates the hands so that the gun points at the gunTarget while keeping hands on the gun.
		private void LookDownTheSight() {
			// For example, aim 1 and sight 0.5 give 0.5, so gunTarget sits halfway between the gun
			// and its default pose.
			float weight = aimWeight * sightWeight;
			if( weight <= 0f ) return;

			// Interpolating the gunTarget to minimize effect.
			gunTarget.position = Vector3.Lerp( currentGun.position, gunTarget.parent.TransformPoint( gunTargetDefaultLocalPosition ), weight );
			gunTarget.rotation = Quaternion.Lerp( currentGun.rotation, gunTarget.parent.rotation * gunTargetDefaultLocalRotation, weight );

			// Hand offsets are taken in gun space so they can be re-applied around gunTarget,
			// keeping the grip.
			Vector3 localLeftHandPosition = currentGun.InverseTransformPoint( fbbIk.solver.leftHandEffector.bone.position );
			Vector3 localRightHandPosition = currentGun.InverseTransformPoint( fbbIk.solver.rightHandEffector.bone.position );


			DebugHelper.Log( "LeftHandEffector : "+fbbIk.solver.leftHandEffector.bone.name );
			DebugHelper.Log( "RightHandEffector : "+ fbbIk.solver.rightHandEffector.bone.name );

			Quaternion localLeftHandRotation = Quaternion.Inverse( currentGun.rotation ) * fbbIk.solver.leftHandEffector.bone.rotation;
			Quaternion localRightHandRotation = Quaternion.Inverse( currentGun.rotation ) * fbbIk.solver.rightHandEffector.bone.rotation;


			fbbIk.solver.leftHandEffector.position = gunTarget.TransformPoint( localLeftHandPosition );
			fbbIk.solver.rightHandEffector.position = gunTarget.TransformPoint( localRightHandPosition );

			// Boost spine rotation weight so that the gun can point straight down.
			fbbIk.solver.headMapping.maintainRotationWeight = 1f;
			// Hand rotations are set after the solve so the grip holds in the final pose.
			fbbIk.solver.Update();

			fbbIk.references.leftHand.rotation = gunTarget.rotation * localLeftHandRotation;
			fbbIk.references.rightHand.rotation = gunTarget.rotation * localRightHandRotation;

			// Aim the camera at the gun.
			currentCamera.transform.position = Vector3.Lerp( currentCamera.transform.position, currentGun.transform.TransformPoint( camRelativeToGunTarget ), weight );
		}

		// Optionally rotate the character to face the same direction as the head.
		private void RotateCharacter() {
			// 180 or more disables turning. 0 or less snaps body yaw to the flattened camera
			// forward.
			if( maxAngle >= 180f ) return;

			if( maxAngle <= 0f ) {
				transform.rotation = Quaternion.LookRotation( new Vector3( currentCamera.transform.forward.x, 0f, currentCamera.transform.forward.z ) );
				return;
			}

			Vector3 localForward = transform.InverseTransformDirection( currentCamera.transform.forward );
			// Signed yaw of the camera relative to the body, in -180..180.
			float angle = Mathf.Atan2( localForward.x, localForward.z ) * Mathf.Rad2Deg;

			DebugHelper.Log( "angle"+ angle, GetType().Name );

			if( Mathf.Abs( angle ) > Mathf.Abs( maxAngle ) ) {
				// Turns only by the excess over maxAngle. With 80, an angle of 100 turns 20 and
				// -100 turns -20, leaving the camera at the cone's edge.
				float turn = angle - maxAngle;
				if( angle < 0.0f ) {
					turn = angle + maxAngle;
				}
				DebugHelper.Log( "Rotating Player", GetType().Name );
				transform.rotation = Quaternion.AngleAxis( turn, transform.up ) * transform.rotation;
			}
		}

		#endregion Private Methods

		#region MonoBehaviourMethods

		private void Awake() {
			myTransform = transform;
		}
		// Caching initial values for when disabling/enabling
		private void Start() {
			// Default gunTarget pose that LookDownTheSight lerps toward.
			gunTargetDefaultLocalPosition = gunTarget.localPosition;
			gunTargetDefaultLocalRotation = gunTarget.localRotation;

			camDefaultLocalPosition = currentCamera.transform.localPosition;

			// Disable these camera components, because FPSCamera updates in LateUpdate
			currentCamera.enabled = false;
			// FBBIK is solved only by the manual Update in LookDownTheSight.
			fbbIk.enabled = false;
		}

		void FixedUpdate() {
			// With animatePhysics, LateUpdate proceeds only after a FixedUpdate has run.
			updateFrame = true;
		}

		void LateUpdate() {
			if( !animatePhysics ) updateFrame = true;
			// Update only either in Update/FixedUpdate depending on setting animatePhysics.
			if( !updateFrame ) return;
			updateFrame = false;

			// Undo FPSCamera modifications
			currentCamera.transform.localPosition = camDefaultLocalPosition;

			// Cache the camera's local position relative to the gun target to be able to restore it.
			camRelativeToGunTarget = gunTarget.InverseTransformPoint( currentCamera.transform.position );

			// Animate relative weights of Aiming and LookAtHead.
			fbbIk.solver.leftHandEffector.positionWeight = aimWeight > 0f && sightWeight > 0f ? aimWeight * sightWeight : 0f;
			// Both hands always share one weight.
			fbbIk.solver.rightHandEffector.positionWeight = fbbIk.solver.leftHandEffector.positionWeight;

			// Set the LookAtIK target so that the gun is pointing towards its target smoothly (sightWeight is animated when toggling it).
			LookDownTheSight();
		}

		// Animate the sight weight
		void Update() {
			// Toggle sighting
			// Manage smooth weight for Sight Mode
			sightWeight = Mathf.SmoothDamp( sightWeight, Input.GetMouseButton( 1 ) ? 1 : 0, ref sVel, 0.1f );
			// Snapping to exact 0 or 1 lets the weight <= 0 early return in LookDownTheSight take
			// effect.
			if( sightWeight < 0.001f ) sightWeight = 0f;
			if( sightWeight > 0.999f ) sightWeight = 1f;
		}

		#endregion MonoBehaviourMethods
	}
}

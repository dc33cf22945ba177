/*
 * Moves a pooled bullet and sizes its trail to suit the current camera mode. Each time the pool
 * enables the object, its rigidbody velocity is set along its forward axis at `speed`. Start looks
 * up the "Bullet" pool and subscribes to camera-mode changes, which redraw the trail as thick or
 * thin. PerformBulletHit spawns a "BulletHit" effect from that same pool and then returns this
 * bullet to it.
 */
using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {
	public class BulletTransformer : MonoBehaviour {
		#region Private
		private Rigidbody _rigidbody;
		private RaycastHit _hit;
		private SpawnPool _bulletPool;
		private bool _isDespawned;
		#endregion Private

		#region Public
		public float speed;

		//feedback
		public GameObject hitPrefab;
		public GameObject muzzleFlash;
		public ShellCasingBase shellcasing;
		public TrailRenderer trail;
		#endregion Public

		#region EventListner
		private void OnCameraModeChanged() {
			SetTrailSize();
		}
		#endregion EventListner
		#region PrivateMethod

		/// <summary>
		/// Third person gets a trail 0.15 wide that lasts 0.2 s; every other mode gets 0.07 wide
		/// for 0.1 s.
		/// </summary>
		private void SetTrailSize() {
			if( CameraManager.Instance.cameraMode == CameraMode.ThirdPerson ) {
				DebugHelper.Log("trail set to thick", GetType().Name);
				trail.startWidth = 0.15f;
				trail.endWidth = 0.15f;
				trail.time = 0.2f;
			} else {
				DebugHelper.Log("trail set to thin", GetType().Name);
				trail.startWidth = 0.07f;
				trail.endWidth = 0.07f;
				trail.time = 0.1f;
			}
		}
		private void PerformBulletHit() {
			//Shoot Effect  here
			_bulletPool.Spawn( "BulletHit", transform.position, Quaternion.LookRotation( transform.forward ) );
			_bulletPool.Despawn( transform );
		}
		#endregion PrivateMethod

		#region MonoBehaviourMethod
		private void Awake() {
			_rigidbody = GetComponent<Rigidbody>();
		}
		private void OnEnable() {
			// OnEnable runs again on every reuse from the pool, so each shot restarts at full
			// speed; it needs the rigidbody Awake cached.
			_rigidbody.velocity = transform.forward * speed;
			_isDespawned = false;
		}

		private void Start() {
			_bulletPool = PoolManager.Pools[( "Bullet" )];
			// Unsubscribed in OnDestroy so the static event keeps no reference to a destroyed
			// bullet.
			GameManager.cameraModeChanged += OnCameraModeChanged;
		}
		
		private void OnDestroy() {
			GameManager.cameraModeChanged -= OnCameraModeChanged;
		}

		private void OnCollisionEnter( Collision other ) {
		}
		#endregion MonoBehaviourMethod
	}
}

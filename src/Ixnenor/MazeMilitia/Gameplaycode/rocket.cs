/*
 * Pooled projectile that is pushed forward on each enable. On any collision it spawns a pooled
 * explosion carrying its owner, weapon id, radius and damage, then returns itself to the pool. A
 * TimedDespawn, added if absent, removes it after waitTime.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {
public class rocket : MonoBehaviour {

	public GameObject explosion;
	public GameObject owner;
	public byte sourceWeaponId;

	public ForceMode forceMode;

	public Rigidbody myRigidbody;

	public float speed = 100f;
	public float waitTime = 5;
	public float radiusOfEffect = 10;
	public float damage = 150;

	void Awake () {
			var timeDespawn = GetComponent<TimedDespawn> ();
			if (timeDespawn == null)
				timeDespawn = gameObject.AddComponent<TimedDespawn> ();
			timeDespawn.delayTime = waitTime;
	}

	void Start ()
	{
		
	}

	/// <summary>
	/// Clears velocity left from earlier use in the pool, then applies speed along the local
	/// forward axis.
	/// </summary>
	void OnEnable()
	{
		myRigidbody.angularVelocity = Constants.vector3Zero;
		myRigidbody.velocity = Constants.vector3Zero;
		myRigidbody.AddRelativeForce (0f, 0f, speed, forceMode);
	}

	public virtual void OnCollisionEnter()
	{
		explosionForce expl = PathologicalGames.PoolManager.Pools["Bullet"].Spawn (explosion, transform.position, Constants.quaternionIdentity).GetComponent<explosionForce> ();
		expl.owner = owner;
		expl.sourceWeaponId = sourceWeaponId;
		expl.radius = radiusOfEffect;
		expl.damage = damage;

		PathologicalGames.PoolManager.Pools ["Bullet"].Despawn (this.transform);
	}

	private void Despawn()
	{
		PathologicalGames.PoolManager.Pools ["Bullet"].Despawn (this.transform);
	}
}

}

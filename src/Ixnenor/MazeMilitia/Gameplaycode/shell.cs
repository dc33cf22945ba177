/*
 * Each time the casing is enabled, its rigidbody velocities are zeroed and it gets a fixed
 * relative push and spin, if a rigidbody is assigned.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
	public class shell : ShellCasingBase
	{
		public Rigidbody thisRigidbody;

		public float waitTime = 2;

		private void Awake ()
		{
		}

		void Start ()
		{
		}
		
		private void OnEnable ()
		{
			if (thisRigidbody)
			{
				thisRigidbody.angularVelocity = Constants.vector3Zero;
				thisRigidbody.velocity = Constants.vector3Zero;

				thisRigidbody.AddRelativeForce (30, 80, 0);

				thisRigidbody.AddRelativeTorque (500, 20, 800);
			}
		}
	}

}

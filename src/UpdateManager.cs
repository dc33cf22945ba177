/*
 * Stores this object's Transform in a public field on Awake.
 */
using UnityEngine;

public class UpdateManager : MonoBehaviour
{
	private void Awake()
	{
		this.myTransform = base.transform;
	}

	public Transform myTransform;
}

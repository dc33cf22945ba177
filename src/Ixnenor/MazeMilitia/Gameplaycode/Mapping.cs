/*
 * After each frame's updates, turns this object to face target, but only while it lies behind
 * target on z.
 */
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;
namespace Ixnenor.MazeMilitia.Gameplaycode {
public class Mapping : MonobehaviorBase {
	public Transform target;
	
	void Start () 
	{

	}
	
	void LateUpdate () 
	{
		if(myTransform.position.z < target.position.z)
		{
			// LookAt uses only the direction of worldUp, so scaling it by fixedDeltaTime still
			// points it up.
			myTransform.LookAt(target, Constants.vector3Up* Time.fixedDeltaTime);
		}
	}

	
}
}

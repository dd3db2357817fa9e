/*
 * Each frame, sets this object's rotation to match the target's forward direction (main camera by
 * default), optionally flipped, in local or world space.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	public Transform target;
	
	public bool reverse = false;
	
	public bool local = false;
		
	Transform trans;

	void Start()
	{
		if (target == null)
		{
			target = Camera.main.transform;
		}
		
		trans = transform;	
	}

	void Update() 
	{
		// Copies the target's facing rather than aiming at its position, so all billboards stay
		// parallel.
		Vector3 targetDirection = target.forward;
		
		if(reverse) 
		{
			targetDirection = -targetDirection;
		}
		
		if(local)
		{
			trans.localRotation = Quaternion.LookRotation(targetDirection);
		}
		else
		{
			 trans.rotation = Quaternion.LookRotation(targetDirection);
		}
	}
}

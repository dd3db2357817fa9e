/*
 * Throws a zombie at a launch target. Launch stops its ActorMovement, faces the landing point and
 * starts a two-tween arc. iTween's oncomplete callbacks chain UpwardsArc to DownwardsArc to
 * LaunchComplete by method name, so renaming any of them breaks the chain. LaunchComplete resumes
 * movement and spawns a particle effect where the zombie lands.
 */
using UnityEngine;
using System.Collections;

public class ZombieLaunchMovement : MonoBehaviour 
{
	// ========== PRIVATE ========== //

    private Transform trans;
	private Vector3 destination;
	private ActorMovement moveScript;
	
	// ========== PUBLIC ========== //

	public float launchHeight = 3;
	public float launchTime = 2;
	public GameObject particlesPrefab;
	
	// ========== FUNCTIONS ========== //
	
	// PUBLIC
	
	public void Launch(ZombieLaunchTarget target)
	{
        trans = transform;
        
        destination = target.GetLaunchDestination(trans.position);

		// Stop moving
		moveScript = GetComponent<ActorMovement>();

		if(moveScript != null)
		{
			moveScript.Stop();

			// Abort movement
			if(moveScript.GetType() == typeof(ZombieMovement))
			{
				ZombieMovement zombieMove = moveScript as ZombieMovement;
				zombieMove.path = null;
				zombieMove.target = target.GetLocation();
			}
		}
		
		// Turn towards target
		Vector3 diff = destination - trans.position;
		// Flattening the offset keeps the zombie upright while it turns.
		diff.y = 0;
		trans.rotation = Quaternion.LookRotation(diff);

		// Anim
		UpwardsArc();
	}
	
	// PRIVATE
	
	private void UpwardsArc()
	{
		// Move up
		Vector3 pos = (trans.position + destination) * 0.5f;
		// The apex is at the absolute height launchHeight, not launchHeight above the start; each
		// half takes launchTime / 2, 1 second by default.
		pos.y = launchHeight;
		
		Hashtable moveTweenArgs = new Hashtable();
		moveTweenArgs["position"] = pos;
		moveTweenArgs["time"] = launchTime * 0.5f;
		moveTweenArgs["easetype"] = iTween.EaseType.easeOutQuad;
		moveTweenArgs["oncomplete"] = "DownwardsArc";
		
		iTween.MoveTo(gameObject, moveTweenArgs);
	}
	
	private void DownwardsArc()
	{
		// Move down
		Hashtable moveTweenArgs = new Hashtable();
        moveTweenArgs["position"] = destination;
		moveTweenArgs["time"] = launchTime * 0.5f;
		moveTweenArgs["easetype"] = iTween.EaseType.easeInQuad;
		moveTweenArgs["oncomplete"] = "LaunchComplete";
		
		iTween.MoveTo(gameObject, moveTweenArgs);
	}
	
	private void LaunchComplete()
	{
		// Restart movement
		if(moveScript != null)
			moveScript.Resume();

        GameObject effect = CFX_SpawnSystem.GetNextObject(particlesPrefab, true);
        effect.transform.position = trans.position;
	}
}

/*
 * Periodically looks for Enemy-layer zombies inside spheres at local offsets. For each zombie with
 * ZombieLaunchMovement, it asks every ZombieLaunchTarget for availability with a launch-triggered
 * message and collects the launch-target-available replies into a list. If any target replied, one
 * is picked at random and the zombie is launched at it. A tutorial-zombie-launch message then
 * carries the zombie's transform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieLaunchTrigger : MonoBehaviour 
{
	// ========== PRIVATE ========== //

    private int checkLayer;
    private Transform trans;
    private float checkTimer;

    private List<ZombieLaunchTarget> availableTargets;

	// ========== PUBLIC ========== //

    public Vector3[] triggers;
    public float timeBetweenChecks = 0.5f;
	public float triggerRadius = 0.5f;

	// ========== FUNCTIONS ========== //

	// PRIVATE

    private void Awake()
    {
        trans = transform;
		availableTargets = new List<ZombieLaunchTarget>();

        MessagePasser.subscribe("launch-target-available", OnTargetAvailable);

        // Find layer index
        checkLayer = 1 << LayerMask.NameToLayer("Enemy");
    }

	private void FixedUpdate()
	{
		if(triggers == null)
			return;

		// Check for zombies
		checkTimer -= Time.fixedDeltaTime;
		
		if(checkTimer <= 0)
		{
			// Adding instead of resetting keeps the cadence steady: 0.5 s with a 0.02 s fixed step
			// checks every 25 steps.
			checkTimer += timeBetweenChecks;
			
			// Check each trigger
			foreach(Vector3 pos in triggers)
			{
				// Trigger offsets are local to this object and follow its position, rotation and
				// scale.
				Vector3 worldPos = trans.TransformPoint(pos);
				Collider[] overlap = Physics.OverlapSphere(worldPos, triggerRadius, 
                                                                        checkLayer);
					
				// Activate zombies
				foreach(Collider collider in overlap)
				{
					ZombieLaunchMovement zombieMove = collider.GetComponent<ZombieLaunchMovement>();
					
					if(zombieMove != null)
					{
                        // Cleared before each request; the list is read right after the send, so
                        // only replies delivered during that call count.
                        availableTargets.Clear();

                        Hashtable args = new Hashtable();
                        args["origin"] = zombieMove.transform.position;
                        MessagePasser.send("launch-triggered", args);

                        if(availableTargets.Count > 0)
                        {
                            // Random.Range with ints excludes its maximum, so every index from 0
                            // to Count - 1 can be chosen.
                            ZombieLaunchTarget target = availableTargets[Random.Range(0, availableTargets.Count)];
                            zombieMove.Launch(target);

                            Hashtable tutorialArgs = new Hashtable();
                            tutorialArgs["target"] = collider.transform;
                            MessagePasser.send("tutorial-zombie-launch", tutorialArgs);
                        }
					}
				}
			}
		}
	}
	
	// MESSAGES

    private void OnTargetAvailable(string messageType, System.Collections.Hashtable args)
    {
        if(args == null || !args.ContainsKey("target"))
            return;

        ZombieLaunchTarget target = args["target"] as ZombieLaunchTarget;
        availableTargets.Add(target);
    }

    private void OnDrawGizmos()
    {
        if(triggers != null)
        {
            Gizmos.color = Color.cyan;
            
            foreach(Vector3 pos in triggers)
            {
                Gizmos.DrawWireSphere(transform.TransformPoint(pos), triggerRadius);
            }
        }
    }

    private void OnDeath()
    {
        Debug.Log("On trigger death");
        enabled = false;
    }
}

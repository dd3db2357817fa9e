using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Moves forward at a constant speed, turning toward the next path point.
/// </summary>
public class RatMovement : ActorMovement {

	private Transform trans;
	private Rigidbody rig;

	private List<Vector3> path;
	private int currentPathIndex;

	private Vector3? target = null;

	public float moveSpeed = 3;
	public float rotationTime = 2; /* Seconds for a full rotation */
	public float waypointNearRange = 0.5f;

	// Use this for initialization
	void Awake () {
		trans = transform;
		rig = rigidbody;

		MessagePasser.subscribe("player-death", onDeath);

		BehaviourDisabler.Register("pause", this);
	}

	void FixedUpdate () {

		/* Are we supposed to be following a path? */
		if (path != null && currentPathIndex < path.Count) {
			
			/* Let's see if we're close to our current path point.
			 * Get the vector to our current path point, and the vector traveled
			 * to our last path node. If we're within range of our current point, or past it,
			 * go on to the next. */

			Vector3 delta = rig.position - target.Value;
			// currentPathIndex starts at 1, so index - 1 is always a valid point.
			Vector3 traveled = path[currentPathIndex] - path[currentPathIndex-1];

			// A dot product above zero means the rat has passed the point along the segment, so it
			// advances even without coming within range.
			if (delta.sqrMagnitude < (waypointNearRange * waypointNearRange) || Vector3.Dot(traveled, delta) > 0) {
				currentPathIndex++;

				if (currentPathIndex < path.Count) {
					target = path[currentPathIndex];
					SendMessage("OnReachedPathNode", SendMessageOptions.DontRequireReceiver);
				}
				else {
					SendMessage("OnReachedPathEnd", SendMessageOptions.DontRequireReceiver);
					target = null;
				}
			}
		}
		
		if (target != null) {
			Vector3 position = rig.position;
			Vector3 targetDirection = target.Value - position;
			Quaternion targetRot = Quaternion.LookRotation(targetDirection, Vector3.up);

			Quaternion currentRot = rig.rotation;
			// A fixed lerp fraction per step gives easing, not a steady angular rate.
			rig.rotation = Quaternion.Lerp(currentRot, targetRot, (1 / rotationTime) * Time.fixedDeltaTime);
		}

		// Moves forward even with no target, so the rat keeps going straight after the path ends.
		rig.MovePosition(rig.position + (trans.forward * moveSpeed * Time.fixedDeltaTime));
	}

	public override void StartPath(List<Vector3> path) {
		this.path = path;
		currentPathIndex = 1;

		// A path of one point sets no target; any earlier target is left as it was.
		if (path.Count > 1) {
			target = path[currentPathIndex];
		}

		if (target != null) {
			Vector3 myPos = trans.position;
			Vector3 enemyPos = target.Value;
			Vector3 dir = enemyPos - myPos;
			
			trans.localRotation = Quaternion.LookRotation(dir, Vector3.up);
		}
	}

	public override void Stop () {
		enabled = false;

	}

	public override void Resume () {
		enabled = true;
	}

	private void onDeath (string message, Hashtable args) {
		// Unity's destroyed-object check, because the subscription can outlive this component.
		if (this == null || gameObject == null) {
			return;
		}
		
		Stop ();
	}
}

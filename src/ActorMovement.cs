/*
 * Base for movers that follow a point path and can stop, resume or finish.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ActorMovement : MonoBehaviour {
	public abstract void StartPath(List<Vector3> path);
	public abstract void Stop();
	public abstract void Resume();

	public virtual void Finish() {}
}

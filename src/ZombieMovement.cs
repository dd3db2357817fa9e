/*
 * Steers a zombie along waypoints in FixedUpdate. It turns the zombie toward the current target.
 * It moves the body directly only when useAnimation is off, and snaps it to the Environment floor
 * while a path is active. StartPath begins at the second point, and targets advance on nearness or
 * overshoot. Stop, Resume, pause messages and player death toggle enabled and the stopped flag
 * together. Start randomizes tempo so zombies differ slightly in speed.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class ZombieMovement : ActorMovement {

	public bool useAnimation = true;
	public float moveSpeed = 3f;
	public float runSpeed = 4f;
	public float speedRatio = 1f;
	public float runSpeedRatio = 1f;
	public float rotationTime = 2f;
	public float waypointNearRange = 0.5f;

	public List<Vector3> path { get; set; }
	public Vector3? target { get; set; }

	bool stopped;
	Transform trans;
	Rigidbody rig;
	ZombieAnimation anim;
	int currentPathIndex = 0;
	Vector3 storedVelocity;
	Vector3 storedAngularVelocity;
	float tempo;

	// Use this for initialization
	void Awake () {
		trans = transform;
		rig = rigidbody;

		MessagePasser.subscribe("player-death",onDeath);
		MessagePasser.subscribe("pause",onPause);
		BehaviourDisabler.Register("pause",this);

		tempo = 1f;
		anim = GetComponent<ZombieAnimation>();
	}

	void Start() {
		// Tempo is scaled into 0.9 to 1.1. For example, 1.05 turns moveSpeed 3 into 3.15, and with
		// speedRatio 1 the animation speed is also 3.15.
		tempo *= UnityEngine.Random.Range(0.9f,1.1f);
		moveSpeed *= tempo;
		anim.speed = moveSpeed * speedRatio;
	}

	void SetTempo(float value) {
		tempo = value;
	}

	public override void StartPath(List<Vector3> path) {
		this.path = path;
		// Index 1 is used because path[0] is the start point, and FixedUpdate reads
		// path[currentPathIndex-1] for the segment direction. A one-point path leaves target
		// unchanged.
		currentPathIndex = 1;
		if (path.Count > 1) {
			target = path[currentPathIndex];
		}
		if (target.HasValue) {
			Vector3 origTrans = trans.position;
			Vector3 direction = target.Value - origTrans;
			trans.localRotation = Quaternion.LookRotation(direction,Vector3.up);
		}
	}

	void FixedUpdate() {
		if (stopped) return;
		if (path!= null && currentPathIndex < path.Count) {
			Vector3 deltaPoints = rig.position - target.Value;
			Vector3 deltaTargetNext = path[currentPathIndex] - path[currentPathIndex-1];
			// The dot test catches overshoot. On segment (0,0,0)->(0,0,5) at position (0,0,6),
			// deltaPoints is (0,0,1) and the dot is 5 > 0, so the target advances without reaching
			// the near range.
			if (deltaPoints.sqrMagnitude < waypointNearRange*waypointNearRange || Vector3.Dot(deltaTargetNext,deltaPoints) > 0) {
				currentPathIndex += 1;
				if (currentPathIndex < path.Count) {
					target = path[currentPathIndex];
					SendMessage("OnReachedPathNode",SendMessageOptions.DontRequireReceiver);
				} else {
					// target is not null (so path is charted) and we're at the last path value which must be a final destination
					SendMessage("OnReachedPathEnd",SendMessageOptions.DontRequireReceiver);
					target = null;
				}	
			}
			Vector3 testPoint = rig.position + Vector3.up;
			// The ray starts 1 unit above and reaches 2, so floors from 1 above to 1 below the
			// body are found.
			Ray floorRay = new Ray(testPoint,Vector3.down);
			RaycastHit info;
			LayerMask mask = LayerMask.GetMask("Environment");
			if (Physics.Raycast(floorRay,out info, 2f, mask)) {
				rig.position = info.point;
			}
		}
		if (target.HasValue) {
			Vector3 origPos = rig.position;
			Vector3 deltaVector = target.Value - origPos;
			if (!useAnimation) {
				rig.position += deltaVector.normalized * moveSpeed * Time.fixedDeltaTime;
			}
			
			Quaternion rotation = Quaternion.LookRotation(deltaVector,Vector3.up);
			Quaternion origRotation = rig.rotation;
			// Each step covers fixedDeltaTime/rotationTime of the remaining turn, for example
			// 0.02/2 = 1%, which gives an eased turn.
			rig.rotation = Quaternion.Lerp(origRotation,rotation,(1/rotationTime)*Time.fixedDeltaTime);
		} else {
			// Reached after the path ends or before a path is set.
			anim.idle = true;
		}
	}

	public override void Stop() {
		enabled = false;
		anim.idle = true;
		stopped = true;
	}

	public override void Resume() {
		enabled = true;
		anim.idle = false;
		stopped = false;
	}

	public override void Finish() {
		path = null;
		target = null;
	}

	void OnRunTrigger() {
		anim.run = true;
		// The run speed replaces the walk speed and is then scaled by the same tempo.
		moveSpeed = runSpeed;
		moveSpeed *= tempo;
		anim.speed = moveSpeed * runSpeedRatio;
	}

	void onDeath(string message, Hashtable args) {
		// These handlers are subscriptions that can fire after the object is destroyed, so the
		// Unity null checks skip them then.
		if (this == null || gameObject == null) return;
		Stop();
		enabled = false;
	}

	void onPause(string message, Hashtable args) {
		if (this == null || gameObject == null || this.rigidbody == null) return;
		// The pause message must carry a bool under "paused", or this cast throws.
		bool paused = (bool) args["paused"];
		if (paused) {
			enabled = false;
			stopped = true;
		} else {
			enabled = true;
			stopped = false;
		}
	}
}

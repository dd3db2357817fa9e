/*
 * Moves an attack marker toward a target point given in screen-height units and damages enemies it
 * sweeps across. doAttack, fed by input, sets the target and starts a sweep. FixedUpdate steers
 * the marker, snaps it onto the target, and raycasts from the main camera through its screen
 * position. A confirmed hit starts hitTimer, which switches the particles from the miss emitter to
 * the hit emitter and stops further raycasts until it runs out.
 */
using UnityEngine;
using System.Collections;

public class AttackDingus : MonoBehaviour {
	public float attackRange = 5.0f;
	public float maxSpeed = 1.0f;
	public float acceleration = 1.0f;
	public float drag = 0.01f;
	public float braking = 0.0f;

	public float hitCooldownTime = 0.2f;
	public float attackStartDistance = 0.005f;

	public Transform attackSource;

	private Transform trans;
	private Vector3 velocity;
	private Vector3 target;

	[System.NonSerialized] public bool attackInProgress;
	private float hitTimer;

	private ParticleSystem missEmitter;
	private ParticleSystem hitEmitter;
	private AttackAudio audio;

	/// <summary>
	/// Finds the emitters by child name ("Attack-Miss" and "Attack-Hit") and starts both with
	/// emission off.
	/// </summary>
	void Awake () {
		trans = transform;
		int numChildren = trans.GetChildCount();
		for (int i = 0; i < numChildren; i++) {
			Transform child = trans.GetChild(i);
			ParticleSystem particles = child.GetComponent<ParticleSystem>();
			if (particles != null) {
				particles.enableEmission = false;
				if (child.name == "Attack-Miss") {
					Debug.Log ("Found attack miss particles");
					missEmitter = particles;
				}
				if (child.name == "Attack-Hit") {
					Debug.Log ("Found attack hit particles");
					hitEmitter = particles;
				}
			}
		}

		audio = GetComponent<AttackAudio>();

		BehaviourDisabler.Register ("pause", this);
		MessagePasser.subscribe("player-death", onDeath);

	}

	/// <summary>
	/// Disabling the script also makes doAttack return early, so no further attacks start after
	/// death.
	/// </summary>
	void onDeath (string message, Hashtable args) {
		this.enabled = false;
		hitEmitter.enableEmission = false;
		missEmitter.enableEmission = false;
	}

	void FixedUpdate () {
		if (hitTimer > 0.0f) {
			hitTimer -= Time.fixedDeltaTime;
		} 
		if (!attackInProgress) return;

		bool emitMiss = false;
		Vector3 delta = target - trans.position;

		Vector3 directionToTarget = delta.normalized;
		Vector3 directionTraveling = velocity.normalized;
		// This is 1 when moving straight toward or away from the target and 0 when moving
		// sideways.
		float parallel = Mathf.Abs(Vector3.Dot(directionToTarget, directionTraveling));
		
		Vector3 perpendicular = Vector3.Cross(directionToTarget, Vector3.forward);
		// Flipped so that the sideways push opposes the current sideways drift instead of adding
		// to it.
		if (Vector3.Dot(perpendicular, directionTraveling) > 0) perpendicular = -perpendicular;

		// The more the motion points off-target, the more thrust goes sideways. Example:
		// acceleration 1, braking 2, parallel 0.75 gives brake min(0.5, 1) = 0.5, leaving 0.5 for
		// thrust toward the target.
		float brakeAcceleration = Mathf.Min((1.0f - parallel) * acceleration * braking, acceleration);
		float nonBrakeAcceleration = acceleration - brakeAcceleration;
		velocity += (directionToTarget * nonBrakeAcceleration + perpendicular * brakeAcceleration) * Time.fixedDeltaTime;

		// Drag is applied once per fixed step and is not scaled by time, so 0.01 removes 1% of
		// velocity each step.
		velocity *= 1.0f - drag;

		float speed = velocity.magnitude;

		if (speed > maxSpeed) {
			velocity = velocity * (maxSpeed / speed);
			speed = maxSpeed;
		}

		float distanceTraveled = speed * Time.fixedDeltaTime;

		// If the target is within one step of travel, the marker lands exactly on it and the sweep
		// ends, which stops it overshooting and oscillating.
		if (delta.sqrMagnitude <= distanceTraveled * distanceTraveled) {
			trans.position = target;
			velocity = Vector3.zero;
			attackInProgress = false;
			
			missEmitter.enableEmission = false;
			hitEmitter.enableEmission = false;
		} else {		
			trans.position += velocity * Time.fixedDeltaTime;
			
			emitMiss = true;
			// While the hit cooldown runs, the hit particles show and no raycast is made, so one
			// swipe cannot register hits on every step.
			if (hitTimer > 0.0f) {
				emitMiss = false;
				missEmitter.enableEmission = false;
				hitEmitter.enableEmission = true;
			} else {
				missEmitter.enableEmission = true;
				hitEmitter.enableEmission = false;
			}
		}

		if (emitMiss) {
			// Positions are in screen-height units. For example, (0.5, 0.5) on a 1920x1080 screen
			// gives x and y of 540 pixels.
			Vector3 screenPos = trans.position * Screen.height;
			Ray ray = Camera.main.ScreenPointToRay(screenPos);
			Debug.DrawRay(ray.origin, ray.direction * attackRange, Color.red);
			
			RaycastHit hitInfo;
			bool connected = Physics.Raycast(ray, out hitInfo, attackRange, 1 << LayerMask.NameToLayer("Enemy"));
			
			if (connected) {
				ActorDamage damageScript = hitInfo.collider.GetComponent<ActorDamage>();
				if (damageScript != null) {
					connected = damageScript.processHit(ray, attackRange, velocity.normalized);
				} else {
					Debug.LogWarning("Attack hit enemy with no damage script attached: " + hitInfo.collider.name);
					connected = false;
				}
			}

			if (connected) {
				hitTimer = hitCooldownTime;
				audio.Hit();
			}
		}
	}
	
	/// <summary>
	/// With skip, the marker jumps to the target and stops, and no sweep starts. Otherwise a sweep
	/// starts only if the target is far enough away.
	/// </summary>
	public void doAttack (Vector2 target, bool skip) {
		if (!this.enabled) return;

		if (skip) {
			trans.position = target;
			velocity = Vector3.zero;
		} else {
			Vector3 delta = (Vector3) target - trans.position;
			// The threshold is compared with a squared distance, so 0.005 means a distance of
			// about 0.07.
			bool startingAttack = delta.sqrMagnitude > attackStartDistance;
			
			if (!attackInProgress && startingAttack) audio.Attack();
			// Once a sweep is running, new targets only redirect it; only FixedUpdate's arrival
			// check ends it.
			attackInProgress = attackInProgress || startingAttack;
		}

		this.target = target;
	}
}

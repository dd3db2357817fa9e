/*
 * Moves a zombie in front of an attack target with iTween, then holds it there and passes hits on
 * to the target. OnAttack starts the move and turn tweens, and their oncomplete callback
 * OnMovedIntoPosition stops movement and turns attacking on. Update then pins position and
 * rotation each frame, and animation events call OnAttackAnimation to strike. Target death resumes
 * movement, and the zombie's own death releases the trigger.
 */
using UnityEngine;
using System.Collections;

public class ZombieAttack : ActorAttack {

	public float attackStandDistance = 1f;

	Transform trans;
	Rigidbody rig;
	ZombieAnimation anim;
	bool attacking;
	bool doneAttack;
	bool hasDied;
	Quaternion attackRotation;
	Vector3 attackLocation;
	Vector3 targetLocation;
	ActorAttackTarget target;
	AttackTrigger trigger;

	void Awake() {
		trans = transform;
		rig = rigidbody;
		anim = GetComponent<ZombieAnimation>();
	}

	public override void OnAttack(Vector3 location, ActorAttackTarget target, AttackTrigger trigger) {
		// A dead zombie hands the attack slot straight back so the trigger can give it to another
		// actor.
		if (hasDied) {
			trigger.AttackRelease(this);
			return;
		}
		targetLocation = location;
		this.target = target;
		this.trigger = trigger;
		Vector3 orig = rig.position;
		Vector3 diff = orig - targetLocation;
		// The offset runs along world +Z: with distance 1 and a target at (0,0,0), the zombie
		// stands at (0,0,1).
		attackLocation = targetLocation + Vector3.forward * attackStandDistance;

		Hashtable args = new Hashtable();
		args["position"] = attackLocation;
		args["time"] = 0.5f;
		args["easetype"] = iTween.EaseType.easeInOutQuad;
		args["oncomplete"] = "OnMovedIntoPosition";

		iTween.MoveTo(gameObject,args);
		// The same table still holds oncomplete, so the rotate tween also calls
		// OnMovedIntoPosition when it finishes.
		args["rotation"] = Vector3.up * 180f;
		iTween.RotateTo(gameObject,args);
		trans.rotation = Quaternion.LookRotation(attackLocation - trans.position,Vector3.up);		
	}

	public override void _onTargetDeath() {
		attacking = false;
		anim.attack = false;
		ActorMovement mover = GetComponent<ActorMovement>();
		if (mover != null) {
			mover.Resume();
		}
	}

	void OnMovedIntoPosition() {
		ActorMovement mover = GetComponent<ActorMovement>();
		if (mover != null) {
			mover.Stop();
			mover.enabled = false;
		}
		if (anim != null)
			anim.attack = true;
		attacking = true;
		attackRotation = Quaternion.LookRotation(targetLocation - attackLocation,Vector3.up);
	}

	void Update() {
		if (attacking) {
			// Reapplied every frame, so nothing else moves or turns the zombie while it attacks.
			trans.position = attackLocation;
			trans.localRotation = attackRotation;
		}
	}

	void OnAttackAnimation(float direction) {
		if (attacking) {
			// The event's direction value scales world right, so its sign picks the side of the
			// strike.
			target.OnAttack(this,1,Vector3.right * direction,rig.position + Vector3.up);
		}
	}

	void OnDeath() {
		hasDied = true;
		attacking = false;
		enabled = false;
		if (trigger != null) {
			trigger.AttackRelease(this);
		}
	}
}

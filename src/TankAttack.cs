/*
 * Runs a tank enemy's close attack on the player as a state machine. OnAttack moves the tank into
 * position, then DoAttack starts the attack animation, whose events open and close a
 * TankAttackProxy hit zone. The proxy reports through OnAttackComplete: unblocked attacks damage
 * the target, and enough blocks open a stagger window where the damage script is vulnerable until
 * attacking resumes.
 */
using UnityEngine;
using System.Collections;

public class TankAttack : ActorAttack {

	public float attackSpeed = 2;
	public float blockSpeed = 1;
	public float openSpeed = 1;
	public int requiredBlocks = 2;
	public float attackDistance = 3;

	private float tempo = 1;

	private void SetTempo(float value) {
		// Adds ±10% jitter: a value of 1 gives a tempo between 0.9 and 1.1, which scales every
		// animation speed.
		tempo = value * Random.Range(0.9f, 1.1f);

	}
	
	private Vector3 targetLocation;
	private ActorAttackTarget target;
	private AttackTrigger trigger;

	private Animator anim;
	private AttackState currentState;
	TankAttackProxy[] proxies;
	private int currentProxy;

	TankDamage damageScript;

	int blockCount;

	public override void OnAttack(Vector3 location, ActorAttackTarget target, AttackTrigger trigger) {

		ActorMovement mov = GetComponent<ActorMovement>();
		anim = (Animator) GetComponent(typeof(Animator));
		anim.speed = attackSpeed * tempo;
	
		// Exact type check: anything that is not exactly a PlayerAttackTarget gets a zero-value
		// attack, the trigger is released and movement resumes without a fight.
		if (target.GetType() != typeof(PlayerAttackTarget)) {
			target.OnAttack(this, 0, null, null);
			trigger.AttackRelease(this);
			
			if (mov != null) {
				mov.Resume();
			}
			return;
		}
		
		targetLocation = location;
		this.target = target;
		this.trigger = trigger;

		if (mov != null) {
			mov.Stop();

			mov.Finish();
		}

		
		proxies = GetComponentsInChildren<TankAttackProxy>(true);
		damageScript = GetComponentInChildren<TankDamage>();

		// The tank parks attackDistance along world +Z from the target and faces back along -Z;
		// with 3, target (0,0,0) gives position (0,0,3) and direction (0,0,-3).
		Vector3 appendageTargetLocation = targetLocation + Vector3.forward * attackDistance;

		Vector3 direction;
		direction = targetLocation - appendageTargetLocation;
		direction.y = 0;
		Quaternion lookRot = Quaternion.LookRotation(direction, Vector3.up);

		iTween.RotateTo(gameObject, lookRot.eulerAngles, 0.5f);

		Hashtable args = new Hashtable();
		args["position"] = appendageTargetLocation;
		args["time"] = 0.5f;
		args["easetype"] = iTween.EaseType.easeInOutQuad;
		// When the tween finishes, iTween calls OnMovedIntoPosition on this object, which starts
		// the first attack.
		args["oncomplete"] = "OnMovedIntoPosition";

		iTween.MoveTo(gameObject, args);

		MessagePasser.send("camera-mode-tank-begin", null);
	}
	
	public override void _onTargetDeath() {}
	
	public override void OnTrigger(ActorAttackTarget target, AttackTrigger trigger) {
		if (target.GetType() != typeof(PlayerAttackTarget))
			return;

		collider.enabled = false;
	}

	void OnMovedIntoPosition () {
		DoAttack();
	}


	void DoAttack () {
		currentState = AttackState.Attack;

		anim.SetBool("idle", false);
		anim.SetBool("attack", true);
		anim.speed = attackSpeed * tempo;

		Hashtable args = new Hashtable();
		args["target"] = proxies[currentProxy].transform;

		MessagePasser.send("tutorial-tank-attack", args);
	}

	public void OnAttackComplete (bool blocked, Vector3 attackDirection, Vector3 attackLocation) {

		if (currentState != AttackState.Attack)
			return;
	
		if (blocked) {
			anim.SetBool ("attack", false);
			blockCount++;

			// With requiredBlocks 2, the first block plays the hit reaction and waits in Blocked;
			// the second resets the count and starts the stagger.
			if (blockCount >= requiredBlocks) {
				blockCount = 0;
				StartCoroutine(StaggerRoutine());
			}
			else {
				anim.SetBool("hit", true);
				anim.speed = blockSpeed * tempo;

				currentState = AttackState.Blocked;
			}
		}
		else {
			target.OnAttack(this, 1, attackDirection, attackLocation);
		}
	}

	IEnumerator StaggerRoutine () {
		currentState = AttackState.Stagger;

		damageScript.BeginVulnerable(this);
		anim.SetBool("vulnerable", true);
		anim.speed = openSpeed * tempo;

		Hashtable args = new Hashtable();
		args["target"] = damageScript.transform;

		MessagePasser.send("tutorial-tank-vulnerable", args);

		while (currentState == AttackState.Stagger) {
			yield return new WaitForEndOfFrame();
		}
	}

	public void OnStaggerEnded () {

		if (currentState != AttackState.Stagger)
			return;

		damageScript.EndVulnerable();
		anim.SetBool("vulnerable", false);

		currentState = AttackState.Idle;
		DoAttack ();
	}
	
	void OnVulnerableEnd () {
		if (currentState != AttackState.Stagger)
			return;

		OnStaggerEnded();
	}

	void OnAttackAnimStart(int proxy) {

		// Blocked returns to Attack when the next swing starts, so only Attack-state completions
		// are counted.
		if (currentState == AttackState.Blocked) {
			currentState = AttackState.Attack;
		}

		if (currentState != AttackState.Attack)
			return;

		anim.speed = attackSpeed * tempo;

		proxies[proxy].BeginAttack(this);
	}

	void OnAttackAnimEnd(int proxy) {
		if (currentState != AttackState.Attack)
			return;
		
		proxies[proxy].FinishAttack(false);
	}

	void OnDeath () {
		// Dead fails the state checks, so later animation events, proxy reports and stagger ends
		// are ignored.
		currentState = AttackState.Dead;
		enabled = false;

		if (trigger != null) {
			trigger.AttackRelease(this);
		}

		MessagePasser.send("camera-mode-tank-end", null);
	}

	enum AttackState {
		Idle,
		Attack,
		AttackWait,
		Stagger,
		Blocked,
		Dead
	}
}

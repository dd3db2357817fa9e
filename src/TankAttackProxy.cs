/*
 * A tank hit zone whose collider and component are enabled only between BeginAttack and
 * FinishAttack; a hit in that window finishes the attack as blocked.
 */
using UnityEngine;

public class TankAttackProxy : ActorDamage {
	
	private Transform trans;
	private Collider coll;
	private Animator anim;
	private TankAttack attacker;
	private bool attackInProgress;
	
	/// <summary>
	/// Sign of the reported attack direction along world X: the default -1 reports (-1, 0, 0).
	/// </summary>
	public float attackDirection = -1;

	// Use this for initialization
	void Awake () {
		trans = transform;
		coll = collider;

		coll.enabled = false;

		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
		if (!attackInProgress || anim == null)
			return;
	}

	
	public override bool processHit(Ray attackRay, float attackRange, Vector3 direction) {
		
		print ("Proxy hit");

		if (!attackInProgress)
			return false;

		FinishAttack(true);
		return true;
	}
	
	
	public void BeginAttack(TankAttack attacker) {
		this.attacker = attacker;
		anim = anim;
		attackInProgress = true;
		coll.enabled = true;
		enabled = true;
	}
	
	public void FinishAttack(bool hit) {
		print ("Attack finished. Hit? " + hit);
		
		// FinishAttack needs BeginAttack first, since attacker is null until then.
		attacker.OnAttackComplete(hit, Vector3.right * attackDirection, trans.position);

		coll.enabled = false;
		enabled = false;
		
		attackInProgress = false;
	}
}

/*
 * Base for attack behaviours that a trigger starts, points at a location and target, and resets
 * when that target dies.
 */
using UnityEngine;

public abstract class ActorAttack : MonoBehaviour {
	public bool _attackStarted = false;
	public int _triggerIndex = -1;

	public void OnTargetDeath() {
		_attackStarted = false;
		_onTargetDeath();
	}
	public abstract void OnAttack(Vector3 location, ActorAttackTarget target, AttackTrigger trigger);
	public virtual void OnTrigger(ActorAttackTarget target, AttackTrigger trigger) {}
	public abstract void _onTargetDeath();
}

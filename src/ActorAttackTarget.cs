/*
 * Base for anything that can be attacked: it records each attacker that hits it and, on death,
 * tells them so they stop attacking.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ActorAttackTarget : MonoBehaviour {
	List<ActorAttack> attackers {
		get {
			if(_attackers == null)
				_attackers = new List<ActorAttack>();
			return _attackers;
		}
	}
	List<ActorAttack> _attackers; 

	public void OnAttack(ActorAttack attacker, int damage, Vector3? direction, Vector3? location) {
		attackers.Add(attacker);
		_onAttack(attacker, damage, direction, location);
	}

	public void OnDeath() {
		// Destroyed attackers are skipped; an attacker that hit several times is in the list, and
		// notified, that many times.
		foreach(ActorAttack attacker in attackers) {
			if(attacker != null) {
				attacker.OnTargetDeath();
                Debug.DrawLine(transform.position, attacker.transform.position, Color.cyan, 0.5f);
			}
		}
	}
	public abstract void _onAttack(ActorAttack attacker, int damage, Vector3? direction, Vector3? location);
}

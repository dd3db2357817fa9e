/*
 * Fires a ranged shot at each tap. It spends one ammo, plays the fire sound and raycasts from the
 * main camera against the Enemy layer. A hit counts only if the struck object's ZombieDamage
 * confirms it. The script starts disabled, so taps do nothing until it is enabled.
 */
using UnityEngine;

public class RangedAttack : MonoBehaviour {

	public float attackRange = 100.0f;
	
	// Use this for initialization
	void Awake () {
		TapDetector.Subscribe(OnTap, -1);
		BehaviourDisabler.Register("pause", this);
		BehaviourDisabler.Register("attack-stalled", this);
		this.enabled = false;
		BehaviourDisabler.Register("game-start", this);
	}

	bool DoAttack (Vector2 attackPoint) {
		int ammo = AmmoTracker.AmmoCount;
		// With no ammo the tap returns false without firing.
		if (ammo <= 0) return false;

		// Ammo is spent before the raycast, so a miss still costs a shot.
		AmmoTracker.AmmoCount--;
		AudioStore.Play("nailgun-fire");
		
		// Tap points are in screen-height units. For example, (0.5, 0.5) on a 1920x1080 screen
		// gives (540, 540) pixels.
		attackPoint *= Screen.height;

		Ray ray = Camera.main.ScreenPointToRay(attackPoint);
		Debug.DrawRay(ray.origin, ray.direction * attackRange, Color.magenta);
		
		RaycastHit hitInfo;
		bool connected = Physics.Raycast(ray, out hitInfo, attackRange, 1 << LayerMask.NameToLayer("Enemy"));
		
		if (connected) {
			ZombieDamage damageScript = hitInfo.transform.GetComponent<ZombieDamage>();
			if (damageScript != null) {
				connected = damageScript.processHit(ray, attackRange, Vector3.forward);
			} else {
				Debug.LogWarning("Attack hit enemy with no damage script attached");
				connected = false;
			}
		}

		if (connected) {
			AudioStore.Play("nailgun-hit");	
		}

		// True only for a confirmed hit; false when out of ammo, on a miss, or when no damage
		// script is found.
		return connected;
	}

	bool OnTap (Vector2 location) {
		// The tap subscription stays in place while the script is disabled, so this check is what
		// stops it firing then.
		if (!this.enabled) return false;
		return DoAttack(location);
	}
}

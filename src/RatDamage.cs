/*
 * Turns each hit into removing up to ratsPerHit sprites from the swarm.
 */
using UnityEngine;

public class RatDamage : ActorDamage {

	private RatSwarm swarmScript;

	private bool dying = false;

	void Awake () {
		swarmScript = GetComponent<RatSwarm>();
	}

	public override bool processHit(Ray attackRay, float attackRange, Vector3 direction) {
		if (dying)
			return false;

		print ("rat hit");

		for (int i = 0; i < swarmScript.ratsPerHit; i++) {
			bool nonzero = swarmScript.RemoveSprite();

			// When RemoveSprite reports the swarm empty, it stops movement, disables the collider,
			// sends OnDeath and a score message, and sets dying so later hits return false.
			if (!nonzero) {
				ActorMovement mov = GetComponent<ActorMovement>();
				mov.Stop();

				collider.enabled = false;

				SendMessage("OnDeath");
				dying = true;

				MessagePasser.send("score", null);
				break;
			}
		}
		return true;
	}
}

/*
 * Takes hits for a tank-type actor through a collider that stays off until BeginVulnerable turns
 * it on and records the attacking TankAttack. Each accepted hit takes one health. At zero health
 * it stops the attacker's movement and sends it OnDeath. It then spawns a death effect that copies
 * the attacker's position, rotation, scale and material, and destroys the attacker.
 */
using UnityEngine;

public class TankDamage : ActorDamage {

	public GameObject deathPrefab;
	public int maxHealth = 1;

	private Collider coll;
	private Transform parent;
	private TankAttack attacker;
	private int currentHealth;
	private bool dying;

	void Awake() {
		coll = collider;
		// Starts disabled, so hits can only land between BeginVulnerable and EndVulnerable.
		coll.enabled = false;
		parent = transform.parent;
		currentHealth = maxHealth;
	}

	public void BeginVulnerable(TankAttack attacker) {
		coll.enabled = true;
		this.attacker = attacker;
	}

	public void EndVulnerable() {
		coll.enabled = false;
	}

	public override bool processHit(Ray attackRay, float attackRange, Vector3 direction) {
		if (dying) return false;
		// With the default maxHealth of 1, the first hit drops health to 0 and kills at once.
		currentHealth--;
		if (currentHealth <= 0) {
			ActorMovement aMover = attacker.GetComponent<ActorMovement>();
			aMover.Stop();
			coll.enabled = false;
			attacker.SendMessage("OnDeath");
			dying = true;
			deathRoutine();
		} else {
			attacker.OnStaggerEnded();
		}
		return true;
	}

	void deathRoutine() {
		MessagePasser.send("score",null);
		GameObject deathPEffect = Instantiate(deathPrefab) as GameObject;
		Vector3 pos = attacker.transform.position;
		deathPEffect.transform.position = pos;
		deathPEffect.transform.rotation = attacker.transform.rotation;
		deathPEffect.transform.localScale = attacker.transform.localScale;

		Renderer attackRenderer = attacker.GetComponentInChildren<Renderer>();
		Renderer[] bossRenderers = deathPEffect.GetComponentsInChildren<Renderer>();
		// Every renderer in the effect takes the first renderer material found on the attacker, so
		// the effect matches its look.
		foreach (Renderer r in bossRenderers) {
			r.sharedMaterial = attackRenderer.sharedMaterial;
		}

		Destroy(attacker.gameObject);
	}
}

/*
 * Base for components that turn an attack ray, range and direction into a boolean result.
 */
using UnityEngine;

public abstract class ActorDamage : MonoBehaviour {

    public abstract bool processHit(Ray attackRay, float attackRange, Vector3 direction);
}

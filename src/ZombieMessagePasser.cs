using UnityEngine;

/// <summary>
/// Relays an animation event from a child model up to its parent.
/// </summary>
public class ZombieMessagePasser : MonoBehaviour {

	void OnAttackAnimation(float direction) {
		transform.parent.SendMessage("OnAttackAnimation",direction);
	}
}

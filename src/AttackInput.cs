/*
 * Sends the current touch to the AttackDingus every frame. The first frame of each touch is marked
 * as skip, so the marker jumps under the finger instead of sweeping from its old spot. The script
 * starts disabled.
 */
using UnityEngine;

public class AttackInput : MonoBehaviour {
	public GameObject dingus;
	private AttackDingus dingusScript;

	private Vector2? lastTouch;
	private bool gestureInProgress;

	private Vector2 gestureStart;
	private Vector2 gestureEnd;
	private Vector2 gestureDirection;

	void Start () {
		dingusScript = dingus.GetComponent<AttackDingus>();
		BehaviourDisabler.Register("attack-stalled", this);
		BehaviourDisabler.Register("game-start", this);
		this.enabled = false;
	}

	void Update () {
		Vector2? touch = InputAbstract.getTouch (false);
		if (touch.HasValue) {
			bool skipTouch = false;
			if (!lastTouch.HasValue) {
				skipTouch = true;
			}

			dingusScript.doAttack(touch.Value, skipTouch);
		}
		// Keeping the previous frame's touch lets a release followed by a new touch count as a
		// fresh start.
		lastTouch = touch;
	}
}

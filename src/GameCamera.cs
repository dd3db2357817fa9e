/*
 * Drives the camera's reactions to game messages: a fixed horizontal field of view at start, a
 * tilt in tank mode and a return when it ends, a shake and push on player damage, and a fall to
 * the ground on death. Message handlers only record the mode, and Update acts on a change once by
 * comparing it with the last seen mode.
 */
using UnityEngine;
using System.Collections;

public class GameCamera : MonoBehaviour {

	public float horizontalFOV = 35f;

	enum Mode {
		Standard,
		Tank,
		Dead
	};

	Vector3 startPos;
	Mode currentMode;
	Mode lastMode;


	// Use this for initialization
	void Start () {
		// Keeps horizontal FOV fixed across screens: 35 on a 1920x1080 screen gives 35 / 1920 *
		// 1080, about 19.7 degrees vertical.
		float horizontalRatio = horizontalFOV / Screen.width;
		Camera[] cams = GetComponentsInChildren<Camera>();
		foreach(Camera c in cams)
			c.fieldOfView = horizontalRatio * Screen.height;

		MessagePasser.subscribe("player-death", onDeath);
		MessagePasser.subscribe("player-damage-reaction", OnDamage);
		startPos = transform.position;

		MessagePasser.subscribe("camera-mode-tank-begin", OnTankModeBegin);
		MessagePasser.subscribe("camera-mode-tank-end", OnTankModeEnd);
	}
	
	// Update is called once per frame
	void Update () {
		// Camera mode changes
		if(currentMode != lastMode) {
			// If we switch back to standard mode, revert back to the original position and rotation
			if(currentMode == Mode.Standard) {
				Hashtable tweenArgs = new Hashtable();
				tweenArgs.Add("rotation", Vector3.zero);
				tweenArgs.Add("time", 0.5f);
				tweenArgs.Add("easetype", iTween.EaseType.easeInOutQuad);
				iTween.RotateTo(gameObject, tweenArgs);

				// Go back to the original position
				transform.position = startPos;
			}

			// Tank stuff
			else if(currentMode == Mode.Tank) {
				// Tilt the view
				Hashtable tweenArgs = new Hashtable();
				tweenArgs.Add("rotation", Vector3.right * -10f);
				tweenArgs.Add("time", 0.5f);
				tweenArgs.Add("easetype", iTween.EaseType.easeInOutQuad);
				iTween.RotateTo(gameObject, tweenArgs);
			}
		}
		// Recording the mode after handling makes each change start its tween only once.
		lastMode = currentMode;
	}

	void onDeath(string message, Hashtable args) {
		currentMode = Mode.Dead;

		// Move down
		Hashtable moveArgs = new Hashtable();
		Vector3 target = startPos;
		// Drops the camera to ground height over two seconds while it bounces to face straight
		// down over three.
		target.y = 0f;
		moveArgs.Add("position", target);
		moveArgs.Add("time", 2);
		moveArgs.Add("easetype", iTween.EaseType.easeOutQuad);
		iTween.MoveTo(gameObject, moveArgs);

		// Rotate down
		Hashtable rotateArgs = new Hashtable();
		rotateArgs.Add("rotation", Vector3.right * -90f);
		rotateArgs.Add("time", 3);
		rotateArgs.Add("easetype", iTween.EaseType.easeOutBounce);
		iTween.RotateTo(gameObject, rotateArgs);
	}

	void OnDamage(string message, Hashtable args) {
		// Push based on direction
		if(args != null && args.ContainsKey("direction")) {
			Vector3 direction = (Vector3)args["direction"];
			// Direction is present only when the damage reaction message carried one; otherwise
			// only the shake runs.
			iTween.PunchPosition(gameObject, direction * 0.75f, 0.75f);
		}

		// Shake
		iTween.ShakeRotation(gameObject, Vector3.one * 2f, 0.5f);
	}

	void OnTankModeBegin(string message, Hashtable args) {
		currentMode = Mode.Tank;
	}

	void OnTankModeEnd(string message, Hashtable args) {
		currentMode = Mode.Standard;
	}
}

/*
 * Sets the global time scale to 0 or 1 from the bool "paused" in pause messages; messages without
 * it are ignored.
 */
using UnityEngine;
using System.Collections;

public class PauseHandler : MonoBehaviour {
	void Awake () {
		MessagePasser.subscribe("pause", OnPause);
	}

	void OnPause(string messageType, Hashtable args) {
		if(args == null || !args.ContainsKey("paused"))
			return;

		bool paused = (bool)args["paused"];
		if(paused)
			Time.timeScale = 0f;
		else
			Time.timeScale = 1f;
	}
}

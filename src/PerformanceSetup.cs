/*
 * Awake checks a static once-only flag and otherwise does nothing.
 */
using UnityEngine;

public class PerformanceSetup : MonoBehaviour {

	static bool doneSetup = false;

	void Awake() {
		if(doneSetup)
			return;
	}
}

/*
 * Shows the seconds left on a TimeLimitter in a text mesh. The display slides from its hidden spot
 * into view when the game starts, and slides back out when the player dies. Start works out both
 * positions and leaves the component disabled. The game-start message turns on the per-frame text
 * updates. Once the timer is gone or destroyed, the display destroys itself.
 */
using UnityEngine;
using System.Collections;

public class TimeDisplay : MonoBehaviour {

	public TimeLimitter timer;
	
	private TextMesh text;
	
	private Vector3 showPos, hidePos;
	private bool showing;
	
	// Use this for initialization
	void Start () {
		text = GetComponentInChildren<TextMesh>();
		
		Vector2 screenSize = UICamera.getSize();
		Vector3 size = GetComponent<SpriteRenderer>().bounds.size;
		
		showPos = transform.position;
		showPos.x = screenSize.x / 2 - size.x / 2;
		showPos.y = -screenSize.y / 2 + size.y / 2;
		
		// The hidden spot is one sprite height below the shown position.
		hidePos = showPos + Vector3.down * size.y;
		transform.position = hidePos;
		
		MessagePasser.subscribe ("player-death", onDeath);
		
		MessagePasser.subscribe("game-start", onStart);
		this.enabled = false;
	}
	
	private void onStart(string message, Hashtable messageArgs) {
		if(timer == null) {
			Destroy(this.gameObject);
			return;
		}
		
		if(!showing) {
			showing = true;
			
			Hashtable args = new Hashtable();
			args["position"] = showPos;
			args["time"] = 0.5f;
			args["easetype"] = iTween.EaseType.easeOutQuad;
			iTween.MoveTo(gameObject, args);
		}
		
		this.enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(timer == null) {
			Destroy(this.gameObject);
			return;
		}
		
		// Floors the remaining time and adds one. With a limit of 30 and 0.7 seconds played, 29.3
		// is left, so the display shows 30. With 0.4 seconds left, it shows 01.
		int t = Mathf.FloorToInt(timer.timeLimit - timer.currentTime) + 1;
		
		text.text = t.ToString("00");
	}
	
	private void onDeath(string message, Hashtable messageArgs) {
		// Does nothing unless onStart has enabled the display.
		if(timer == null || !this.enabled)
			return;
		
		Hashtable args = new Hashtable();
		args["position"] = hidePos;
		args["time"] = 0.5f;
		args["easetype"] = iTween.EaseType.easeInQuad;
		iTween.MoveTo(gameObject, args);
	}
}

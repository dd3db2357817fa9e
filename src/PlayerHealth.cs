/*
 * Health bar that slides in from the right on game-start and back out on player-death. Each frame
 * it scales its first child's height to the current health fraction.
 */
using UnityEngine;
using System.Collections;

public class PlayerHealth : MonoBehaviour 
{
	// ========== PRIVATE ========== //
	
	private Transform fillTrans;
	private Vector3 showPos;
	private Vector3 hidePos;

	// ========== FUNCTIONS ========== //

	// PRIVATE

	private void Start () 
	{
		// Calculate position
		Vector2 uisize = UICamera.getSize();
		SpriteRenderer spriteRend = GetComponent<SpriteRenderer>();
		Vector3 size = spriteRend.bounds.size;
		
		showPos = transform.position;
		// With UI width 20 and sprite width 2, showPos.x is 9 and hidePos.x one width further
		// right at 11.
		showPos.x = uisize.x / 2 - (size.x / 2);
		hidePos = showPos + (Vector3.right * size.x);
		
		transform.position = hidePos;

		// Get bar object
		fillTrans = transform.GetChild(0);
		
		// Messages
		MessagePasser.subscribe("game-start", OnStart);
		MessagePasser.subscribe("player-death", OnDeath);

		// Update stays off until game-start, when fillTrans exists and the bar is shown.
		enabled = false;
	}
	
	// MESSAGES

	private void OnStart(string messageType, Hashtable args)
	{
		enabled = true;
        renderer.enabled = true;
		fillTrans.renderer.enabled = true;

		Hashtable moveTweenArgs = new Hashtable();
		moveTweenArgs["position"] = showPos;
		moveTweenArgs["time"] = 0.5f;
		moveTweenArgs["easetype"] = iTween.EaseType.easeOutQuad;

		iTween.MoveTo(gameObject, moveTweenArgs);
	}

	private void OnDeath(string messageType, Hashtable args)
	{
		Hashtable moveTweenArgs = new Hashtable();
		moveTweenArgs["position"] = hidePos;
		moveTweenArgs["time"] = 0.5f;
		moveTweenArgs["easetype"] = iTween.EaseType.easeInQuad;

		iTween.MoveTo(gameObject, moveTweenArgs);
	}
	
	// UPDATE

	private void Update () 
	{
        // The float cast avoids integer division: health 30 of 100 gives a y scale of 0.3 rather
        // than 0.
        float fillScalex = (float)HealthTracker.health / HealthTracker.healthMax;
        Vector3 scale = new Vector3(1, fillScalex, 1);
		fillTrans.localScale = scale;
	}
}

/*
 * Score box that eases its shown number toward ScoreTracker.Score every frame. It slides in from
 * the right once that number is nonzero, and slides out when the number returns to zero or the
 * player dies.
 */
using UnityEngine;
using System.Collections;

public class ScoreDisplay : MonoBehaviour 
{
	// ========== PRIVATE ========== //
	
	private int displayScore = 0;
	private TextMesh text;
	private Vector3 showPos;
	private Vector3 hidePos;
	private bool showing = false;

	// ========== FUNCTIONS ========== //
	
	// PRIVATE

	void Start()
	{
        // Score text
        text = GetComponentInChildren<TextMesh>();
		text.text = string.Empty;

		// Hide&Show
		MessagePasser.subscribe("player-death", onDeath);

		// Calculate position
		Vector2 uisize = UICamera.getSize();
		SpriteRenderer spriteRend = GetComponent<SpriteRenderer>();
        Vector3 size = spriteRend.bounds.size;
		
		showPos = transform.position;
		showPos.x = uisize.x / 2 - (size.x / 2);
		showPos.y = uisize.y / 2 - size.y;
		// Hidden one sprite width to the right of the shown spot, which sits at the top right of
		// the UI area.
		hidePos = showPos + (Vector3.right * size.x);
		
		transform.position = hidePos;
	}
	
	void Update()
	{
		int score = ScoreTracker.Score;
        // Integer halving that rounds up: moving from 0 toward a score of 10 shows 5, 8, 9, then
        // 10, and stays there.
        displayScore = (displayScore + score + 1) / 2;

        if (displayScore == 0)
		{
			text.text = string.Empty;

			if(showing)
			{
				showing = false;

				// Slide out
				Hashtable moveTweenArgs = new Hashtable();
				moveTweenArgs["position"] = hidePos;
				moveTweenArgs["time"] = 0.5f;
				moveTweenArgs["easetype"] = iTween.EaseType.easeInQuad;
				
				iTween.MoveTo(gameObject, moveTweenArgs);
			}
		}
		else
		{
			text.text = string.Empty + displayScore;

			if(!showing)
			{
				showing = true;

				// Slide in
				Hashtable moveTweenArgs = new Hashtable();
				moveTweenArgs["position"] = showPos;
				moveTweenArgs["time"] = 0.5f;
				moveTweenArgs["easetype"] = iTween.EaseType.easeOutQuad;
				
				iTween.MoveTo(gameObject, moveTweenArgs);
			}
		}
	}

	// MESSAGES

	private void onDeath(string message, Hashtable messageArgs)
	{
		// showing stays true here, so Update does not slide the box back in while the displayed
		// score remains nonzero.
		Hashtable moveTweenArgs = new Hashtable();
		moveTweenArgs["position"] = hidePos;
		moveTweenArgs["time"] = 0.5f;
		moveTweenArgs["easetype"] = iTween.EaseType.easeInQuad;
		
		iTween.MoveTo(gameObject, moveTweenArgs);
	}
}

/*
 * Flashes a sprite when the player is damaged by one attacker type, fading alpha along a curve
 * rescaled to last showTime seconds and peak at the sprite's own alpha. The component stays
 * disabled until a matching player-damage-reaction message restarts its timer, and Update switches
 * itself and the renderer off when the time runs out.
 */
using UnityEngine;
using System.Collections;

public class HitIndicator : MonoBehaviour 
{
    // ========== PRIVATE ========== //

    private float timer = 0;
    private SpriteRenderer rend;
    private float curveHeightScale;
    private float curveTimeScale;
    private Color baseColor;


    // ========== PUBLIC ========== //

    public AnimationCurve alphaCurve;
    public string attackerType = "ZombieAttack";
    public float showTime = 1;


    // ========== FUNCTIONS ========== //
    
    // PRIVATE

	private void Start()
	{
        rend = renderer as SpriteRenderer;
        baseColor = rend.color;
		enabled = false;

		MessagePasser.subscribe("player-damage-reaction", OnDamage);

        // Find maximum height and time in the curve
        float maxHeight = 0;
        float maxTime = 0;
        
        foreach(Keyframe key in alphaCurve.keys)
        {
            if(key.value > maxHeight)
                maxHeight = key.value;
            
            maxTime = key.time;
        }
        
        // The last key has the largest time, so a curve ending at 2 with showTime 1 gives scale 2
        // and timer 0.5 samples the curve at 1; a peak of 0.5 gives height scale 2.
        curveTimeScale = maxTime / showTime;
        curveHeightScale = 1 / maxHeight;
	}
	
	private void Update() 
	{
        Color newColor = baseColor;
        float alpha = alphaCurve.Evaluate(timer * curveTimeScale) * curveHeightScale;
        newColor.a = alpha * baseColor.a;
        
        rend.color = newColor;
        
        timer += Time.deltaTime;
        
        if (timer >= showTime)
		{
			enabled = false;
			rend.enabled = false;
		}
	}

	private void OnDamage(string message, Hashtable args)
	{
		string attacker = args["attacker"] as string;
        if(attacker != attackerType)
            return;
		
		timer = 0;
		enabled = true;
		rend.enabled = true;
		
		Vector3? location = args["location"] as Vector3?;
		Vector3? direction = args["direction"] as Vector3?;

		if(direction != null)
		{
            Vector3 newScale = transform.localScale;
            // The x scale is replaced by -direction.x, so direction (1,0,0) mirrors the sprite to
            // -1; a non-unit direction also changes its width.
            newScale.x = -direction.Value.x;

			transform.localScale = newScale;
		}
		
		if(location != null)
		{
			Vector3 newPos = Camera.main.WorldToViewportPoint(location.Value);
			Vector2 uisize = UICamera.getSize();
			
			// Viewport coordinates run 0 to 1, so they are recentred and scaled to UI units:
			// viewport x 0.75 with UI width 20 gives 5.
			newPos.x = (newPos.x - 0.5f) * uisize.x;
			newPos.y = (newPos.y - 0.5f) * uisize.y;
			newPos.z = 0;
			
			transform.position = newPos;
		}
	}
}

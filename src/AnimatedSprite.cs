using UnityEngine;

/// <summary>
/// Loops the named atlas frames on a TexturePackerSprite, adding one if the object has none.
/// </summary>
public class AnimatedSprite : MonoBehaviour 
{	
	public string[] frames;
	
	public float frameTime = 0.05f;
	
	TexturePackerSprite spriteScript;
	int currentIndex;
	float timer;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake() 
	{
		// get the sprite script or make one...
		spriteScript = GetComponent<TexturePackerSprite>();
		
		if (spriteScript == null) 
		{
			spriteScript = gameObject.AddComponent<TexturePackerSprite>();
		}
		
		// try to set the frame
		PlayAnimation(frames);
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// advance to the next frame if required
		
		// make sure we're playing an animation
		if (frames != null && frames.Length > 0)
		{
			// Adding frameTime instead of resetting keeps the average rate, but only one frame
			// advances per Update, so a long frame lags behind.
			timer -= Time.deltaTime;
			
			if (timer <= 0) 
			{
				timer += frameTime;
				
				// Wraps to the first frame after the last, so playback loops until replaced.
				currentIndex = (currentIndex + 1) % frames.Length;
				
				// set the next frame
				spriteScript.spriteName = frames[currentIndex];
				spriteScript.setupSprite();
			}
		}
	}
	
	/// <summary>
	/// Plays the animation.
	/// </summary>
	/// <param name='frames'>
	/// Frames.
	/// </param>
	public void PlayAnimation(string[] frames)
	{
		// A null or empty array halts advancing and leaves the last frame shown.
		this.frames = frames;
		
		// go back to first frame and reset the timer
		currentIndex = 0;
		timer = frameTime;
		
		// set the first frame
		if (frames != null && frames.Length > 0)
		{
			spriteScript.spriteName = frames[currentIndex];
			spriteScript.setupSprite();
		}
	}
}

using UnityEngine;
using System.Collections;

using System;


using System.Diagnostics;


/// <summary>
/// The tap-to-start screen, which removes its collider and itself once tapped so later taps fall
/// through to other listeners.
/// </summary>
public class StartMenu : MonoBehaviour 
{
	public static bool skipMenu = false;
	
	private Collider startCollider;
	
	void Start()
	{
		TapDetector.Subscribe(OnTap, 100);
		
		startCollider = collider;
		
		// skipMenu is static, so it survives a scene reload; it is cleared after use so only the
		// next start skips the tap.
		if (skipMenu)
		{
			// instantly show the start screen
			// (used after game restart at the end of the game)
			transform.rotation = Quaternion.Euler(Vector3.right * 90);
			
			startGame();
			
			// don't do this again please
			skipMenu = false;
		}
	}

	/// <summary>
	/// Unsubscribe before destroying so no tap reaches a dead component; Destroy is deferred to the
	/// end of the frame, so GameStates.StartGame still runs.
	/// </summary>
	void startGame()
	{
		// stop listening
		TapDetector.Unsubscribe(OnTap);
		
		// remove collider
		Destroy(startCollider);
		
		// remove this script
		Destroy(this);
		
		// set game to running
		GameStates.StartGame();
	}
	/// <summary>
	/// Monitor for the escape key to be pressed and execute the exit command
	/// </summary>
	void Update() 
	{
		// On Android the back button arrives as Escape.
		if(Input.GetKey(KeyCode.Escape))
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidQuit();	
			}
			else
			{	
        		Application.Quit();		
			}
		}
	}
	
	void AndroidQuit()
	{
    	Process p = Process.GetCurrentProcess();
    	ProcessThreadCollection ptc = p.Threads;
    	foreach (ProcessThread pt in ptc) {
			pt.Dispose();
    	}
    	p.Kill();
	}
	
	/// <summary>
	/// location arrives divided by Screen.height on both axes, so one multiply restores pixels,
	/// e.g. (0.28125, 0.5) on a 1080x1920 screen gives (540, 960).
	/// </summary>
	bool OnTap(Vector2 location)
	{
		// need to test it in screen space
		Vector3 touchInUnityPixels = location * Screen.height;
		
		// trigger a ray from the camera through the button collider
		Ray ray = Camera.main.ScreenPointToRay(touchInUnityPixels);
		// will store the hit object's information here
		RaycastHit hit;
		
		// shoot it
		if (collider.Raycast(ray, out hit, 100f))
		{
			GUIAudio.PlayAccept();
			
			// rotate the button down "like a pressed key"
			Hashtable hash = new Hashtable();
			hash["time"] = 1f;
			// Ends in the same 90 degree pose the skipMenu path sets at once.
			hash["rotation"] = Vector3.right * 90;
			hash["easetype"] = iTween.EaseType.easeOutBounce;
			
			iTween.RotateTo(gameObject, hash);
			
			// trigger game start
			startGame();
			
			// call this once only
			return true;
		}
		
		// call multiple times
		return false;
	}
}

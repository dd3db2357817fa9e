/*
 * Drives the pause bar. It slides between three heights computed from the UI camera size and
 * toggles pause on Escape or on taps of its child buttons. It can also restart or leave the level.
 * Pause and Unpause pair a pause message with a BehaviourDisabler broadcast, and Restart and Quit
 * send the unpaused pair before loading. The moving flag, set by Move and cleared by iTween's
 * oncomplete callback, blocks input until each slide finishes. OnGameStart enables the component;
 * GameOverUI calls Move with endHide and then disables it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PauseUI : MonoBehaviour 
{
    // ========== PRIVATE ========== //

    private float hidePos;
    private float playPos;
    private float pausePos;
    private bool paused;
    private bool moving;
    private Dictionary<string, Collider> buttons;

    // ========== PUBLIC ========== //

    public Camera uiCamera;
    public float totalHeight = 626;
    public float activationAreaHeight = 107;

    // ========== FUNCTIONS ========== //

	private void Start()
	{
        buttons = new Dictionary<string, Collider>();
		Collider[] colliders = GetComponentsInChildren<Collider>(true);
		
		foreach(Collider collider in colliders)
			buttons[collider.name] = collider;
		
        TapDetector.Subscribe(OnTap, 100);
        
        MessagePasser.subscribe("game-start", OnGameStart);
        
        // Calculate position bounds
        Vector2 uisize = UICamera.getSize();
        // With a UI height of 1000 and the defaults, hidePos is 1126, playPos 107 lower at 1019,
        // and pausePos 500.
        hidePos = uisize.y / 2 + totalHeight;
        playPos = hidePos - activationAreaHeight;
        pausePos = uisize.y / 2;

        // Stays off until game-start, so Escape is not polled before play begins.
        enabled = false;
    }

    private void Update()
    {
        // GetKey is true every frame the key is held, so this guard limits a held Escape to one
        // toggle per slide.
        if(moving)
            return;

        if(Input.GetKey(KeyCode.Escape))
        {
            if(paused)
                Unpause();
            else
                Pause();
        }
    }
	
	private void OnGameStart(string message, Hashtable args)
	{
        Move(Movement.startShow);
        enabled = true;
	}
	
	// PRIVATE
	
    private bool OnTap(Vector2 location)
    {
        if(moving)
            return false;

        // The tap location is multiplied by Screen.height on both axes to get the screen point for
        // the ray.
        Vector2 tappedOnScreen = location * Screen.height;
        Ray tapRay = uiCamera.ScreenPointToRay(tappedOnScreen);
        RaycastHit hitInfo;

        if(!paused)
        {
            // Each lookup needs a child collider with that exact name, or the dictionary access
            // throws.
            if (buttons["PauseButton"].Raycast(tapRay, out hitInfo, 100))
            {
				Pause();
                return true; 
            }
        }
        else
        {
            // While paused, either the pause or the resume button unpauses.
            if (buttons["PauseButton"].Raycast(tapRay, out hitInfo, 100) ||
				buttons["ResumeButton"].Raycast(tapRay, out hitInfo, 100))
			{
				Unpause();
                return true; 
            }
			else if (buttons["RestartButton"].Raycast(tapRay, out hitInfo, 100))
            {
                GUIAudio.PlayAccept();

                // The unpaused message and re-enabling broadcast go out before the scene reloads;
                // Restart also sets StartMenu.skipMenu, which Quit leaves unchanged.
                Hashtable pauseArgs = new Hashtable();
                pauseArgs.Add("paused", false);
                MessagePasser.send("pause", pauseArgs);

                BehaviourDisabler.Broadcast("pause", true);

				StartMenu.skipMenu = true;
                Application.LoadLevel("game");
                return true; 
            }
			else if (buttons["QuitButton"].Raycast(tapRay, out hitInfo, 100))
			{
                GUIAudio.PlayCancel();

                Hashtable pauseArgs = new Hashtable();
                pauseArgs.Add("paused", false);
                MessagePasser.send("pause", pauseArgs);

                BehaviourDisabler.Broadcast("pause", true);

				Application.LoadLevel("game");
				return true; 
			}
        }

        return false;
    }

    public enum Movement { pauseShow, playHide, startShow, endHide, }
    
    private void Pause()
    {
		GUIAudio.PlayAccept();

        paused = true;
        Move(Movement.pauseShow);

        Hashtable pauseArgs = new Hashtable();
        pauseArgs.Add("paused", true);
        MessagePasser.send("pause", pauseArgs);

        BehaviourDisabler.Broadcast("pause", false);
    }

    private void Unpause()
    {
		GUIAudio.PlayCancel();

        paused = false;
        Move(Movement.playHide);
        
        Hashtable pauseArgs = new Hashtable();
        pauseArgs.Add("paused", false);
        MessagePasser.send("pause", pauseArgs);

        BehaviourDisabler.Broadcast("pause", true);
    }

    public void Move(Movement move)
    {
        Hashtable tweenArgs = new Hashtable();

        moving = true;
        // iTween calls doneMoving by name on this object when the tween ends; renaming that method
        // would leave moving true and input blocked.
        tweenArgs["oncomplete"] = "doneMoving";
        tweenArgs["time"] = 2f / 3;
        // Ignoring the time scale keeps the bar moving even if Time.timeScale is zero.
        tweenArgs["ignoretimescale"] = true;

        switch(move)
        {
            case Movement.startShow:
                tweenArgs["position"] = Vector3.up * playPos;
                tweenArgs["easetype"] = iTween.EaseType.easeOutQuad;
                break;
            case Movement.endHide:
                tweenArgs["position"] = Vector3.up * hidePos;
                tweenArgs["easetype"] = iTween.EaseType.easeInQuad;
                tweenArgs["time"] = 1f / 3;
                break;
            case Movement.pauseShow:
                tweenArgs["position"] = Vector3.up * pausePos;
                tweenArgs["easetype"] = iTween.EaseType.easeOutBounce;
                break;
            case Movement.playHide:
                tweenArgs["position"] = Vector3.up * playPos;
                tweenArgs["easetype"] = iTween.EaseType.easeInQuad;
                tweenArgs["time"] = 1f / 3;
                break;
            default:
                Debug.LogWarning("PauseUI recieved invalid movement type");
                break;
        }

        iTween.MoveTo(gameObject, tweenArgs);
    }

    private void doneMoving()
    {
        moving = false;
    }
}

/*
 * One-time tutorial popup. When its configured message arrives, it pauses the game, marks the
 * message's target with the indicator if one is given, shows its child TutorialSprites with the
 * text and icon, and waits for the continue button. It then unpauses and removes itself. A static
 * table keyed by message name stops each message's popup from showing twice, across popup
 * instances and scene loads. A player-death message blocks any later activation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialPopup : MonoBehaviour 
{
    // ========== PRIVATE ========== //
	
	private Transform popupTarget;
	private static Dictionary<string, bool> popupTriggered;
	private float waitTimer;
    private bool disabled;

    // ========== PUBLIC ========== //

	public string messageName;
	public string popupText;
	public Sprite iconSprite;

	// ========== FUNCTIONS ========== //

	// PRIVATE

	private void Awake()
	{
		// messageName must already be set here, since the subscription uses its value.
		MessagePasser.subscribe(messageName, OnActivate);
        MessagePasser.subscribe("player-death", OnPlayerDeath);
        enabled = false;
		
		if(popupTriggered == null)
			popupTriggered = new Dictionary<string, bool>();
	}
	
	// MESSAGES

	private void OnActivate(string messageType, Hashtable args)
	{
        if(disabled)
            return;

		if(popupTriggered.ContainsKey(messageName))
			return;

		if(args != null && args.ContainsKey("target"))
		{
			// ZombieLaunchTrigger sends the zombie's Transform under this key; the indicator is
			// placed at its position.
			popupTarget = args["target"] as Transform;
			TutorialIndicatorSpawner.Show(popupTarget.position);
		}

		popupTriggered.Add(messageName, true);

        // Pause game, disable native UI
		Hashtable pauseArgs = new Hashtable();
		pauseArgs["paused"] = true;
        
        MessagePasser.send("pause", pauseArgs);
        BehaviourDisabler.Broadcast("pause", false);
        
        // Set together with the table entry so a repeated message cannot start a second routine on
        // this popup.
        disabled = true;
		
		StartCoroutine(PopupRoutine());
	}

	IEnumerator PopupRoutine()
	{
		TutorialSprite[] sprites = GetComponentsInChildren<TutorialSprite>();
		Dictionary<string, TutorialSprite> spriteLookup = new Dictionary<string, TutorialSprite>();

		foreach(TutorialSprite sprite in sprites)
        {
            sprite.Show();
			spriteLookup.Add(sprite.name, sprite);
        }

		// Children named TextBox, Icon and ContinueButton must exist, and child names must be
		// unique or Add throws.
		TutorialSprite textBox = spriteLookup["TextBox"];
		TutorialSprite icon = spriteLookup["Icon"];

		textBox.contents = popupText;
		icon.sprite = iconSprite;

		TutorialSprite continueSprite = spriteLookup["ContinueButton"];
		// Polled once per frame at end of frame; OnPressed clears the press as it reports it.
		while(!continueSprite.OnPressed())
			yield return new WaitForEndOfFrame();
		
		GUIAudio.PlayAccept();

        foreach(TutorialSprite sprite in sprites)
            sprite.Hide();
        
        TutorialIndicatorSpawner.Hide();

        // Unpause
        Hashtable pauseArgs = new Hashtable();
		pauseArgs["paused"] = false;
        
        MessagePasser.send("pause", pauseArgs);
        BehaviourDisabler.Broadcast("pause", true);
		
		Destroy(this);
	}

    private void OnPlayerDeath(string messageType, Hashtable args)
    {
        disabled = true;
    }
}

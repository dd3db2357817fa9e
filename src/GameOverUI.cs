/*
 * Shows the game-over panel. Awake indexes child renderers and text meshes by object name and
 * hides every renderer. The player-death and time-up messages then reveal parts of the panel and
 * fill them in: doDeath shows it all, writes the score, updates the stored high score and
 * navigates to the game-over menu, while doTimeUp reveals the purchase controls. The timeOver flag
 * set by time-up gates the unlock and restore buttons in OnButtonPress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameOverUI : MenuController 
{

	// ========== PRIVATE ========== //

	private Dictionary<string, Collider> buttons;
	private Dictionary<string, Renderer> sprites;
	private Dictionary<string, TextMesh> text;
	private bool timeOver;

	// ========== PUBLIC ========== //

    public Camera uiCamera;
    public PauseUI pauseMenu;

	// ========== FUNCTIONS ========== //

	// PRIVATE

	private void Awake()
	{
		// Children are included even when inactive; if two children share a name, the later one in
		// the returned array wins.
		buttons = new Dictionary<string, Collider>();
		Collider[] colliders = GetComponentsInChildren<Collider>(true);
		
		foreach(Collider collider in colliders)
		{
			buttons[collider.name] = collider;
		}

		sprites = new Dictionary<string, Renderer>();
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		
		foreach(Renderer renderer in renderers)
			sprites[renderer.name] = renderer;

		text = new Dictionary<string, TextMesh>();
		TextMesh[] textMeshes = GetComponentsInChildren<TextMesh>(true);
		
		foreach(TextMesh textMesh in textMeshes)
			text[textMesh.name] = textMesh;

		// Only renderers are hidden, so child colliders stay active while the panel is invisible.
		setVisibility(false);

		MessagePasser.subscribe("player-death", doDeath);
		MessagePasser.subscribe("time-up", doTimeUp);
	}

	private void setVisibility(bool visible)
	{
		foreach(Renderer spriteRenderer in sprites.Values)
			spriteRenderer.enabled = visible;
	}

	private void setSpriteVisible(string name, bool visible)
	{
		if(!sprites.ContainsKey(name))
			return;

		sprites[name].enabled = visible;
	}

	private void setText(string name, string value)
	{
		if(!text.ContainsKey(name))
			return;
		
		text[name].text = value;
	}

	// MESSAGES

	public void doDeath(string message, Hashtable messageArgs)
	{
        setVisibility(true);

		int curScore = ScoreTracker.Score;
		int highScore = ProgressTracker.highScore;

		setText("CurrentScoreText", string.Empty + curScore);

		// Strictly greater: equalling the high score shows the old high score box, not the
		// new-score sprite.
		if(curScore > highScore)
		{
			ProgressTracker.highScore = curScore;
			setSpriteVisible("NewHighScore", true);
			setSpriteVisible("HighScoreBox", false);
			setSpriteVisible("HighScoreText", false);
		}
		else
		{
			setSpriteVisible("NewHighScore", false);
			setSpriteVisible("HighScoreBox", true);
			setSpriteVisible("HighScoreText", true);
			setText("HighScoreText", string.Empty + highScore);
		}

		// setVisibility(true) above turned these on, so they are hidden again; they end up visible
		// only when time-up arrives after the death message.
		setSpriteVisible("TimeBox", false);
		setSpriteVisible("TimeText", false);
		setSpriteVisible("TimeUpSign", false);
		setSpriteVisible("UnlockButton", false);
		setSpriteVisible("UnlockText", false);
		setSpriteVisible("RestoreButton", false);

        PauseUI pauseUI = pauseMenu.GetComponent<PauseUI>();
        // The pause bar slides off and PauseUI is disabled, so its Escape handling in Update
        // stops.
        pauseUI.Move(PauseUI.Movement.endHide);
        pauseUI.enabled = false;

		MenuNavigation.GoTo("Menu-Game-Over", 2.5f);
	}

	public void doTimeUp(string message, Hashtable messageArgs)
	{
		timeOver = true;
		
		setSpriteVisible("TimeBox", true);
		setSpriteVisible("TimeText", true);
		setSpriteVisible("TimeUpSign", true);
		setSpriteVisible("UnlockButton", true);
		setSpriteVisible("UnlockText", true);
		setSpriteVisible("RestoreButton", true);
	}
	
    // PUBLIC
    
    public override void OnButtonPress(string name)
	{
		if(name == "ContinueButton")
		{
			GUIAudio.PlayAccept();
            GameStates.RestartGame();
		}

		// Hiding sprites leaves their colliders live, so this flag keeps the unlock and restore
		// buttons inert until time-up has shown them.
		if(timeOver)
		{
			if(name == "UnlockButton")
			{
				GUIAudio.PlayAccept();
				StoreHandler.PurchaseItem("unlimited_mode");
			}
			else if(name == "RestoreButton")
			{
				GUIAudio.PlayAccept();
				StoreHandler.RestorePurchases();
			}
		}
	}
}

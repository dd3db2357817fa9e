/*
 * Static entry points that start, end and reload the game by sending messages and toggling
 * behaviours. Ending always announces player death and pauses, adding a time-up message only for a
 * timed finish.
 */
using UnityEngine;

public class GameStates : MonoBehaviour {

	public enum FinishType {
		Death,
		Time
	};

	static GameStates _instance;

	static GameStates Instance {
		get {
			if(_instance == null)
				new GameObject("GameStates", typeof(GameStates));

			return _instance;
		}
	}
	
	void Awake() {
		if(_instance != null) {
			Destroy(gameObject);
			return;
		}
		_instance = this;
	}

	public static void StartGame() {
		MessagePasser.send("game-start", null);
		BehaviourDisabler.Broadcast("game-start", true);
	}

	public static void FinishGame(FinishType finish) {
		MessagePasser.send("player-death", null);
		BehaviourDisabler.Broadcast("player-death", false);

		if(finish == FinishType.Time)
			MessagePasser.send("time-up", null);

		BehaviourDisabler.Broadcast("pause", false);
	}

	public static void GoToMenu() {
		// Both reload the same scene; restart differs only by setting the menu skip flag first.
		Application.LoadLevel("game");
	}

	public static void RestartGame() {
		StartMenu.skipMenu = true;
		Application.LoadLevel("game");
	}
}

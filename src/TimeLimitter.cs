/*
 * Counts play time once the game-start message arrives, and ends the game after timeLimit seconds
 * unless unlimited mode is owned. In either case the component destroys itself, and TimeDisplay
 * then removes itself too.
 */
using UnityEngine;
using System.Collections;

public class TimeLimitter : MonoBehaviour {
	
	public int timeLimit = 30;
	
	private float timer;
	public float currentTime {get{return timer;}}
	
	void Start () {
		MessagePasser.subscribe("game-start", OnGameStart);
		this.enabled = false;
	}
	
	private void OnGameStart(string message, Hashtable args) {
		this.enabled = true;
		
		print ("Checking for unlimited mode");
		// ItemOwned reads StoreHandler's static instance, so a StoreHandler must already have
		// started.
		if(StoreHandler.ItemOwned(StoreAssets.UNLIMITED_MODE_PRODUCT_ID)) {
			print ("Found unlimited mode");
			Destroy(this);
		} else {
			print ("No unlimited mode");
		}
	}
	
	void Update () {
		timer += Time.deltaTime;
		
		if(timer >= timeLimit) {
			print ("Checking for unlimited mode again");
			// Ownership is checked again at expiry, because it may have changed during play.
			if(StoreHandler.ItemOwned(StoreAssets.UNLIMITED_MODE_PRODUCT_ID)) {
				print ("Found unlimited mode");
			} else {
				print ("No unlimited mode");
				GameStates.FinishGame(GameStates.FinishType.Time);
			}
			
			Destroy(this);
		}
	}
	
}

/*
 * Holds player health in one instance reached through static members, takes one point per player
 * damage message, and ends the game when it reaches zero.
 */
using UnityEngine;
using System.Collections;

public class HealthTracker : MonoBehaviour
{
    static HealthTracker _instance;

    public int startingHealth = 3;
    public int maxHealth = 3;
    int currentHealth;

    public static HealthTracker Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.Log("Accessing health tracker without one in the scene");
                // Awake runs during this call, setting _instance and subscribing to damage.
                new GameObject("HealthTracker", typeof(HealthTracker));
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null)
        {
            Destroy(this);
            return;
        }
        _instance = this;
        currentHealth = startingHealth;

        MessagePasser.subscribe("player-damage", OnDamage);
    }

    public static int health
    {
        get { return Instance.currentHealth; }
        set { Instance.currentHealth = value; }
    }

    public static int healthMax
    {
        get { return Instance.maxHealth; }
    }

    public static bool AddHealth(int amount)
    {
        if (Instance.currentHealth >= Instance.maxHealth)
            return false;

        // Refuses at or above the cap, otherwise clamps: 2 + 5 with a cap of 3 stores 3.
        Instance.currentHealth = Mathf.Min(Instance.maxHealth, Instance.currentHealth + amount);
        return true;
    }

    void OnDamage(string messageType, Hashtable args)
    {
        // Ignoring damage at zero keeps FinishGame from firing again on later hits; with cheat
        // mode on, health never drops.
        if (currentHealth <= 0)
            return;

        if (!CheatMode.on)
            currentHealth--;

        // Player died
        if (currentHealth <= 0)
        {
            GameStates.FinishGame(GameStates.FinishType.Death);
        }
    }
}

/*
 * Holds the player's ammo in a single instance reached through static members, created on demand
 * when the scene has none.
 */
using UnityEngine;

public class AmmoTracker : MonoBehaviour
{
    static AmmoTracker _instance;

    public int startingAmmo = 0;
    public int maximumAmmo = 50;
    int currentAmmo;

    public static AmmoTracker Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.Log("Accessing ammo tracker without one in the scene");
                // Adding the component runs Awake, which assigns _instance before it is returned.
                new GameObject("AmmoTracker", typeof(AmmoTracker));
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null)
        {
            // Only the duplicate component is removed, not its GameObject.
            Destroy(this);
            return;
        }
        _instance = this;
        currentAmmo = startingAmmo;
    }

    public static int AmmoCount
    {
        get { return Instance.currentAmmo; }
        set { Instance.currentAmmo = value; }
    }

    public static bool AddAmmo(int amount)
    {
        // Refuses when already full; otherwise clamps, so 45 + 10 with a cap of 50 stores 50 and
        // returns true.
        if (Instance.currentAmmo >= Instance.maximumAmmo)
            return false;

        Instance.currentAmmo = Mathf.Min(Instance.maximumAmmo, Instance.currentAmmo + amount);
        return true;
    }
}

/*
 * Lazily created singleton that instantiates a tutorial indicator prefab at a world position and
 * destroys it again; Show overwrites the stored reference, so Hide removes only the latest one.
 */
using UnityEngine;

public class TutorialIndicatorSpawner : MonoBehaviour 
{
    // ========== PRIVATE ========== //

    private static TutorialIndicatorSpawner _instance;
    private GameObject indicator;

    // ========== PUBLIC ========== //

    public GameObject prefab;

    // ========== PROPERTIES ========== //

    public static TutorialIndicatorSpawner Instance
    {
        get
        {
            if(_instance == null)
                new GameObject("TutorialIndicatorSpawner", typeof(TutorialIndicatorSpawner));
            
            return _instance;
        }
    }

    // ========== FUNCTIONS ========== //

    // PRIVATE

    private void Awake()
    {
        if(_instance != null)
        {
            // Only the duplicate component is destroyed; its GameObject is left in place.
            Destroy(this);
            return;
        }

        _instance = this;
    }

    // PUBLIC

    public static void Show(Vector3 location)
    {
        if(Instance.prefab != null)
        {
            Instance.indicator = Instantiate(Instance.prefab, location, 
                                                      Quaternion.identity) as GameObject;
        }
    }

    public static void Hide()
    {
        if(Instance.indicator != null)
            Destroy(Instance.indicator); 
    }
}

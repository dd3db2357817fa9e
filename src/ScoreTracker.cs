/*
 * Keeps the score with a combo multiplier: each score message adds base score times multiplier,
 * and every comboCount scores within comboTime of each other raise the multiplier up to the cap. A
 * longer gap resets combo and multiplier.
 */
using UnityEngine;
using System.Collections;

public class ScoreTracker : MonoBehaviour
{
    static ScoreTracker _instance;

    public int baseScore = 100;
    public int maxMultiplier = 4;

    public int comboCount = 4;
    public float comboTime = 1f;

    int currentCombo;
    int currentScore;
    int currentMultiplier = 1;
    float comboTimer = -1f;

    public static ScoreTracker Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.LogWarning("Accessing score tracker without one in the scene");
                new GameObject("ScoreTracker", typeof(ScoreTracker));
            }

            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;

        MessagePasser.subscribe("score", onScore);
        MessagePasser.subscribe("player-death", onFinish);

        BehaviourDisabler.Register("pause", this);
    }

    void FixedUpdate()
    {
        // Disabling the component, on player death or through the pause registration, stops this
        // countdown.
        if (comboTimer > 0f)
        {
            comboTimer -= Time.fixedDeltaTime;

            // Lose combo time
            if (comboTimer < 0f)
            {
                currentMultiplier = 1;
                currentCombo = 0;
            }
        }
    }

    void onScore(string message, Hashtable args)
    {
        currentScore += baseScore * currentMultiplier;
        comboTimer = comboTime;
        currentCombo++;

        // Level up
        if (currentCombo >= comboCount)
        {
            // With defaults, scores 1 to 4 pay 100 each and the fourth raises the multiplier to 2,
            // so 5 to 8 pay 200, up to 400 at the cap of 4.
            currentMultiplier = Mathf.Min(maxMultiplier, currentMultiplier + 1);
            currentCombo = 0;
        }
    }

    void onFinish(string message, Hashtable args)
    {
        enabled = false;
    }

    public static int Score { get { return Instance.currentScore; } }
}

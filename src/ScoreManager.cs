using UnityEngine;

/// <summary>
/// Holds the scoring settings and the score of the whole run.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    public static ScoreManager Instance { get; private set; }

    public int targetChainLength = 3;
    public float chainMaxBonus = 0.5f;
    public int runScore;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    public void IncrementRunScore(int amount)
    {
        runScore += amount;
        Debug.Log($"Run score {runScore}");
    }
}

using GameAnalyticsSDK;
using UnityEngine;

/// <summary>
/// Starts GameAnalytics and reports the session length in seconds when the game quits.
/// </summary>
public class GameAnalyticsManager : MonoBehaviour
{
    public static GameAnalyticsManager Instance { get; private set; }
    private float sessionStartTime;

    void Awake()
    {
        // Unlike the other singletons, this one does not return after Destroy, so the SDK calls
        // below still run on the duplicate.
        if (Instance != null && Instance != this)
            Destroy(gameObject);
        else
            Instance = this;
        GameAnalytics.SetBuildAllPlatforms(Application.version);
        GameAnalytics.Initialize();
    }

    private void Start()
    {
        sessionStartTime = Time.time;
    }

    void OnApplicationQuit()
    {
        // Time.time counts scaled time from startup, so pauses that change timeScale shorten the
        // reported length.
        float sessionDuration = Time.time - sessionStartTime;
        GameAnalytics.NewDesignEvent("session_length", sessionDuration);
    }
}

/*
 * Singleton that initializes the GameAnalytics SDK in Awake, tagged with the application version.
 * When the application quits, it reports the session length as a design event.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class GameAnalyticsManager : MonoBehaviour
{
    public static GameAnalyticsManager Instance { get; private set; }
    private float sessionStartTime;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        GameAnalytics.SetBuildAllPlatforms(Application.version);
        GameAnalytics.Initialize();
    }

    private void Start()
    {
        // Measured from Start rather than Awake, so time before the first frame is not counted in
        // the session.
        sessionStartTime = Time.realtimeSinceStartup;
    }

    void OnApplicationQuit()
    {
        // Real time, so pauses that change timeScale still count in the reported length.
        float sessionDuration = Time.realtimeSinceStartup - sessionStartTime;
        GameAnalytics.NewDesignEvent("session_length", sessionDuration);
    }
}

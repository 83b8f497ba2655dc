// Stand-in for two packages: SerializedCollections (AYellowpaper.SerializedCollections), a
// Dictionary the inspector can fill, and the GameAnalytics SDK (GameAnalyticsSDK), whose
// service is not reached: each event is written to the log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AYellowpaper.SerializedCollections
{
    [Serializable]
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void SetBuildAllPlatforms(string build) => Debug.Log($"[GameAnalytics] build {build}");

        public static void Initialize() => Debug.Log("[GameAnalytics] initialized");

        public static void NewDesignEvent(string eventName, float eventValue) => Debug.Log($"[GameAnalytics] {eventName}: {eventValue}");
    }
}

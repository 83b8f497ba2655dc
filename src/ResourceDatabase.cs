/*
 * Singleton holding the list of ResourceData assets; in Awake, any second instance destroys its
 * own GameObject and leaves the first in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceDatabase : MonoBehaviour
{
    public static ResourceDatabase Instance { get; private set; }
    public List<ResourceData> resources;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }
}

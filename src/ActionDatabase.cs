/*
 * Holds the list of ActionData assets as a scene-wide singleton; in Awake, any second instance
 * destroys its own GameObject and leaves the first in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionDatabase : MonoBehaviour
{
    public static ActionDatabase Instance { get; private set; }
    public List<ActionData> actions;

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

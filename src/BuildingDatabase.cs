/*
 * Singleton holding the list of BuildingData assets plus a separate house entry, which
 * CardBuildingHouse reads for its name, icon and description.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingDatabase : MonoBehaviour
{
    public static BuildingDatabase Instance { get; private set; }
    public List<BuildingData> buildings;
    public BuildingData house;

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

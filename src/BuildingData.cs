/*
 * Data asset describing a building: the tile types it may sit on, a required neighbor tile type,
 * its prefab and icon, and the resources it consumes and produces.
 */
using System.Linq;

using UnityEngine;

[CreateAssetMenu(fileName = "NewBuilding", menuName = "Data/BuildingData")]

public class BuildingData : ScriptableObject
{
    [Header("Building Data")]
    public string buildingName;
    public TileType allowedTileTypes;
    public TileType requiredNeighborTileType;

    public GameObject buildingPrefab;
    public Sprite buildingIcon;

    public string description;

    public ResourceData[] inputResources;
    public ResourceData[] outputResources;

    /// <summary>
    /// Counts the set bits of the flag value through its base-2 string; for example, a value of 5
    /// gives "101", so 2.
    /// </summary>
    public int CountAllowedTileTypes() 
    {
        var binaryString = System.Convert.ToString((int)allowedTileTypes, 2);
        return binaryString.Count(c => c == '1');
    }

    public int CountRequiredNeighborTileType()
    {
        var binaryString = System.Convert.ToString((int)requiredNeighborTileType, 2);
        return binaryString.Count(c => c == '1');
    }
}

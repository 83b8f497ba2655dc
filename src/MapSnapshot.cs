/*
 * A serializable picture of the map: one entry per cell with its position, enum names as strings,
 * and a building name that is empty when the cell has none.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapSnapshot
{
    public List<TileEntry> tiles = new();
}

[System.Serializable]
public class TileEntry
{
    public int x, y, z;
    public string tileType;
    public string tileState;
    public string buildingName;
}

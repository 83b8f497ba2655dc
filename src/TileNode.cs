using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of the map graph: its terrain, its state, the building on it and the cells beside it.
/// </summary>
public class TileNode
{
    public Vector3Int cellPosition;
    public Vector3 position;
    public TileType tileType;
    public TileState state = TileState.Idle;
    public GameObject buildingGameObject;
    public List<TileNode> neighbors = new List<TileNode>();

    public void ProductionCalculationAndDisplay()
    {
        if (buildingGameObject == null) return;
        buildingGameObject.GetComponent<BuildingBase>().ProductionCalculationAndDisplay();
    }
}

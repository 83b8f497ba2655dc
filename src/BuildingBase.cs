using TMPro;
using UnityEngine;

/// <summary>
/// A building on a map tile; its label shows what it does this turn.
/// </summary>
public abstract class BuildingBase : MonoBehaviour
{
    public BuildingData buildingData;
    public TileNode tileNode;

    [SerializeField] protected TextMeshPro label;

    public static BuildingBase Spawn(Vector3Int cell, BuildingData data, TileNode node)
    {
        GameObject go = Instantiate(data.buildingPrefab, node.position, Quaternion.identity, null);
        go.name = data.buildingName;

        var building = go.GetComponent<BuildingBase>();
        building.buildingData = data;
        building.tileNode = node;
        node.buildingGameObject = go;
        return building;
    }

    public abstract void ProductionCalculationAndDisplay();
}

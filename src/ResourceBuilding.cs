using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A producer: its output goes to one bound consumer beside it, a house or a building that needs
/// what it makes.
/// </summary>
public class ResourceBuilding : BuildingBase
{
    public bool isProducing;

    public BuildingBase boundConsumer;

    private List<BuildingBase> GetConsumerCandidates(List<TileNode> neighbors)
    {
        var candidates = new List<BuildingBase>();
        foreach (var neighbor in neighbors)
        {
            if (neighbor.buildingGameObject == null) continue;

            var building = neighbor.buildingGameObject.GetComponent<BuildingBase>();
            if (building is HouseBuilding)
                candidates.Add(building);
            else if (building is ResourceBuilding consumer &&
                     consumer.buildingData.inputResources.Any(input => buildingData.outputResources.Contains(input)))
                candidates.Add(building);
        }
        return candidates;
    }

    /// <summary>
    /// Keeps the current consumer while it is still a candidate, else binds the first one, else none.
    /// </summary>
    public void AutoBindLocalConsumers(List<TileNode> neighbors)
    {
        var candidates = GetConsumerCandidates(neighbors);
        if (!candidates.Contains(boundConsumer))
            boundConsumer = candidates.FirstOrDefault();
    }

    public void CycleBoundConsumer()
    {
        var candidates = GetConsumerCandidates(tileNode.neighbors);
        if (candidates.Count == 0) return;

        int index = candidates.IndexOf(boundConsumer);
        boundConsumer = candidates[(index + 1) % candidates.Count];
        Debug.Log($"{buildingData.buildingName} now supplies {boundConsumer.buildingData.buildingName}");

        // No global rebind, so the choice made here is kept.
        TurnManager.Instance.RefreshAllTilesConsumption(false);
    }

    /// <summary>
    /// Never on a Cursed tile; with inputs, each one must come from a producing neighbour bound to
    /// this building.
    /// </summary>
    public override void ProductionCalculationAndDisplay()
    {
        isProducing = tileNode.state != TileState.Cursed &&
                      buildingData.inputResources.All(input => tileNode.neighbors.Any(neighbor => Supplies(neighbor, input)));

        string outputs = string.Join(", ", buildingData.outputResources.Select(resource => resource.resourceName));
        if (!isProducing)
            label.text = "Idle";
        else
            label.text = boundConsumer ? $"{outputs} -> {boundConsumer.buildingData.buildingName}" : $"{outputs} (unused)";
    }

    private bool Supplies(TileNode neighbor, ResourceData input)
    {
        if (neighbor.buildingGameObject == null) return false;
        var producer = neighbor.buildingGameObject.GetComponent<ResourceBuilding>();
        return producer != null && producer.isProducing && producer.boundConsumer == this &&
               producer.buildingData.outputResources.Contains(input);
    }
}

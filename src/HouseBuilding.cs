using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Takes any resource: each producing neighbour bound to it pays the gold of what it makes at the
/// end of the turn.
/// </summary>
public class HouseBuilding : BuildingBase
{
    [SerializeField] private TextMeshPro goldGainText;

    private IEnumerable<ResourceBuilding> GetSuppliers()
    {
        return tileNode.neighbors
            .Where(neighbor => neighbor.buildingGameObject != null)
            .Select(neighbor => neighbor.buildingGameObject.GetComponent<ResourceBuilding>())
            .Where(producer => producer != null && producer.isProducing && producer.boundConsumer == this);
    }

    public bool CanEarnGoldThisTurn()
    {
        return tileNode.state != TileState.Cursed && GetSuppliers().Any();
    }

    /// <summary>
    /// An Empowered producer doubles its own part, and an Empowered house doubles the total.
    /// </summary>
    private int GetGoldGain()
    {
        if (!CanEarnGoldThisTurn()) return 0;

        int gain = 0;
        foreach (var producer in GetSuppliers())
        {
            int producerGain = producer.buildingData.outputResources.Sum(resource => resource.goldGain);
            if (producer.tileNode.state == TileState.Empowered) producerGain *= 2;
            gain += producerGain;
        }
        if (tileNode.state == TileState.Empowered) gain *= 2;
        return gain;
    }

    public override void ProductionCalculationAndDisplay()
    {
        label.text = $"Earns {GetGoldGain()} G";
    }

    public IEnumerator CalculateAndShowGoldGainCoroutine()
    {
        int gain = GetGoldGain();
        if (gain <= 0) yield break;

        GameManager.Instance.Gold += gain;
        goldGainText.text = $"+{gain} G";
        goldGainText.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        goldGainText.gameObject.SetActive(false);
    }
}

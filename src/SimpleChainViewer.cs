/*
 * Fills one text with three lines about a building: the names of its input resources, of its
 * output resources, and of the buildings ResourceBuildingDatabase finds for any output, each
 * listed once through Distinct. SetUp also shows the viewer, and Hide hides it.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a building's place in the chains: what it needs, what it makes, and who uses that.
/// </summary>
public class SimpleChainViewer : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI chainText;

    public void SetUp(BuildingData buildingData)
    {
        gameObject.SetActive(true);

        var usedBy = buildingData.outputResources
            .SelectMany(resource => ResourceBuildingDatabase.Instance.FindBuildingsUsingResource(resource))
            .Select(building => building.buildingName)
            .Distinct();

        chainText.text = $"Needs: {Names(buildingData.inputResources.Select(resource => resource.resourceName))}\n" +
                         $"Makes: {Names(buildingData.outputResources.Select(resource => resource.resourceName))}\n" +
                         $"Used by: {Names(usedBy)}";
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private static string Names(IEnumerable<string> names)
    {
        string list = string.Join(", ", names);
        // An empty list prints "-", so a building with no inputs reads "Needs: -".
        return list.Length == 0 ? "-" : list;
    }
}

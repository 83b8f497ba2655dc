using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds reverse lookups from resources to the buildings that consume or produce them.
/// </summary>
public class ResourceBuildingDatabase : MonoBehaviour
{
    public static ResourceBuildingDatabase Instance { get; private set; }

    public Dictionary<ResourceData, List<BuildingData>> buildingsUsingResource;
    public Dictionary<ResourceData, List<BuildingData>> buildingsGeneratingResource;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    void Start()
    {
        // Runs in Start rather than Awake so that BuildingDatabase.Instance has been set by its
        // own Awake first.
        InitializeResourceDictionaries();
    }

    /// <summary>
    /// Initializes the dictionaries that map resources to their related buildings.
    /// </summary>
    void InitializeResourceDictionaries()
    {
        buildingsUsingResource = new Dictionary<ResourceData, List<BuildingData>>();
        buildingsGeneratingResource = new Dictionary<ResourceData, List<BuildingData>>();

        foreach (BuildingData building in BuildingDatabase.Instance.buildings)
        {
            foreach (ResourceData resource in building.inputResources)
            {
                if (resource == null) continue;
                if (!buildingsUsingResource.ContainsKey(resource))
                {
                    buildingsUsingResource[resource] = new List<BuildingData>();
                }
                buildingsUsingResource[resource].Add(building);
            }

            foreach (ResourceData resource in building.outputResources)
            {
                if (resource == null) continue;
                if (!buildingsGeneratingResource.ContainsKey(resource))
                {
                    buildingsGeneratingResource[resource] = new List<BuildingData>();
                }
                buildingsGeneratingResource[resource].Add(building);
            }
        }

        Debug.Log("Dictionaries initialized successfully!");
    }

    /// <summary>
    /// Returns a list of all buildings that use the specified resource as input.
    /// </summary>
    /// <param name="resource">The resource data to search for.</param>
    /// <returns>List of BuildingData objects that use this resource. Empty list if none found.</returns>
    public List<BuildingData> FindBuildingsUsingResource(ResourceData resource)
    {
        // Scans the building list on each call instead of reading the dictionaries, so it works
        // even before Start has run.
        List<BuildingData> buildingsUsing = BuildingDatabase.Instance.buildings
            .Where(building => building.inputResources.Contains(resource))
            .ToList();

        // resource is dereferenced here, so a null argument throws.
        Debug.Log($"Buildings using {resource.resourceName}:");
        foreach (var building in buildingsUsing)
        {
            Debug.Log($"- {building.buildingName}");
        }

        return buildingsUsing;
    }

    /// <summary>
    /// Returns a list of all buildings that generate the specified resource as output.
    /// </summary>
    /// <param name="resource">The resource data to search for.</param>
    /// <returns>List of BuildingData objects that generate this resource. Empty list if none found.</returns>
    public List<BuildingData> FindBuildingsGeneratingResource(ResourceData resource)
    {
        List<BuildingData> buildingsGenerating = BuildingDatabase.Instance.buildings
            .Where(building => building.outputResources.Contains(resource))
            .ToList();

        Debug.Log($"Buildings generating {resource.resourceName}:");
        foreach (var building in buildingsGenerating)
        {
            Debug.Log($"- {building.buildingName}");
        }

        return buildingsGenerating;
    }
}

/*
 * Creates each asset in code with ScriptableObject.CreateInstance, names the object after the
 * asset, and takes its sprite from Assets.Sprite under that name. CreateResources must run before
 * CreateBuildings, because buildings resolve each input and output by resource name. Prefabs come
 * from the caller. CreateTiles returns the tiles and passes the sprites back through its out
 * parameter. Nothing is cached, so each call makes new objects.
 */
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using StandIn;
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// The game's data assets, as the Unity project held them: resources, buildings, advisors,
/// actions and tiles, with blank placeholder sprites.
/// </summary>
public static class GameData
{
    /// <summary>
    /// The terrains that get a tile. None and All are left out, and All gets only a sprite in
    /// CreateTiles.
    /// </summary>
    private static readonly TileType[] Terrains =
    {
        TileType.Prairie, TileType.Water, TileType.CropField, TileType.Grapes,
        TileType.Mountain, TileType.Forest, TileType.SugarCane
    };

    /// <summary>
    /// Setting the object's name to the display name makes the asset easy to identify, for example
    /// in logs.
    /// </summary>
    private static T CreateAsset<T>(string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    public static List<ResourceData> CreateResources()
    {
        var resources = new List<ResourceData>();
        // A resource is a raw material only at level 1. resourceLevel is written through
        // Inspector.Set by its field name, so that string must match the field in ResourceData.
        void Add(string name, int level, int goldGain)
        {
            var resource = CreateAsset<ResourceData>(name);
            resource.resourceName = name;
            resource.resourceIcon = Assets.Sprite(name);
            resource.rawMaterial = level == 1;
            resource.goldGain = goldGain;
            Inspector.Set(resource, "resourceLevel", level);
            resources.Add(resource);
        }

        // These names are what CreateBuildings looks up, character for character, including the
        // space in Sugar Cane. A misspelt name there makes First throw.
        foreach (var name in new[] { "Wheat", "Grapes", "Wood", "Stone", "Sugar Cane" })
            Add(name, 1, 5);
        // Fish is the one raw good worth 8 gold; the other five are worth 5.
        Add("Fish", 1, 8);
        foreach (var name in new[] { "Flour", "Planks", "Sugar" })
            Add(name, 2, 20);
        Add("Wine", 2, 25);
        Add("Bread", 3, 60);
        Add("Furniture", 3, 60);
        Add("Cake", 3, 80);
        return resources;
    }

    public static List<BuildingData> CreateBuildings(List<ResourceData> resources, GameObject prefab)
    {
        var buildings = new List<BuildingData>();
        // terrain is where the building may stand. neighbor is a terrain it must also have beside
        // it, unless it is None. Each input and output name is resolved with First, which throws
        // InvalidOperationException if no resource has that name.
        void Add(string name, TileType terrain, TileType neighbor, string[] inputs, params string[] outputs)
        {
            var building = CreateAsset<BuildingData>(name);
            building.buildingName = name;
            building.allowedTileTypes = terrain;
            building.requiredNeighborTileType = neighbor;
            // Every building here shares the prefab passed in; MainScene passes the one carrying
            // ResourceBuilding.
            building.buildingPrefab = prefab;
            building.buildingIcon = Assets.Sprite(name);
            building.inputResources = inputs.Select(input => resources.First(r => r.resourceName == input)).ToArray();
            building.outputResources = outputs.Select(output => resources.First(r => r.resourceName == output)).ToArray();
            // For Fishery this gives "Built on Prairie beside Water. Makes Fish." For Patisserie
            // it gives "Built on Prairie. Needs Flour and Sugar. Makes Cake."
            building.description = $"Built on {terrain}" + (neighbor == TileType.None ? "" : $" beside {neighbor}") +
                                   (inputs.Length == 0 ? "" : $". Needs {string.Join(" and ", inputs)}") +
                                   $". Makes {string.Join(" and ", outputs)}.";
            buildings.Add(building);
        }

        // One empty array serves every raw producer with no inputs.
        var none = new string[0];
        Add("Farm", TileType.CropField, TileType.None, none, "Wheat");
        Add("Vineyard", TileType.Grapes, TileType.None, none, "Grapes");
        Add("Lumber Camp", TileType.Forest, TileType.None, none, "Wood");
        Add("Quarry", TileType.Mountain, TileType.None, none, "Stone");
        Add("Cane Plantation", TileType.SugarCane, TileType.None, none, "Sugar Cane");
        Add("Fishery", TileType.Prairie, TileType.Water, none, "Fish");
        Add("Mill", TileType.Prairie, TileType.None, new[] { "Wheat" }, "Flour");
        Add("Winery", TileType.Prairie, TileType.None, new[] { "Grapes" }, "Wine");
        Add("Sawmill", TileType.Prairie, TileType.None, new[] { "Wood" }, "Planks");
        Add("Refinery", TileType.Prairie, TileType.None, new[] { "Sugar Cane" }, "Sugar");
        Add("Bakery", TileType.Prairie, TileType.None, new[] { "Flour" }, "Bread");
        Add("Carpenter", TileType.Prairie, TileType.None, new[] { "Planks" }, "Furniture");
        // Patisserie is the only building with two inputs.
        Add("Patisserie", TileType.Prairie, TileType.None, new[] { "Flour", "Sugar" }, "Cake");
        return buildings;
    }

    /// <summary>
    /// The house is kept out of CreateBuildings' list and has no inputs or outputs. HouseBuilding
    /// works out its gold from its neighbours' outputs instead.
    /// </summary>
    public static BuildingData CreateHouse(GameObject prefab)
    {
        var house = CreateAsset<BuildingData>("House");
        house.buildingName = "House";
        house.allowedTileTypes = TileType.Prairie;
        house.requiredNeighborTileType = TileType.None;
        house.buildingPrefab = prefab;
        house.buildingIcon = Assets.Sprite("House");
        house.inputResources = new ResourceData[0];
        house.outputResources = new ResourceData[0];
        house.description = "Built on Prairie. Turns any resource it receives into gold at the end of the turn.";
        return house;
    }

    public static List<AdvisorData> CreateAdvisors()
    {
        AdvisorData.AdvisorAction Action(string actionName, string displayName, string tooltip)
        {
            return new AdvisorData.AdvisorAction { actionName = actionName, displayName = displayName, tooltipText = tooltip };
        }

        // advisorTechnicalName matches advisorName except for Royal Banker, whose technical name
        // drops the space.
        AdvisorData Advisor(string name, string technicalName, string description, params AdvisorData.AdvisorAction[] actions)
        {
            var advisor = CreateAsset<AdvisorData>(name);
            advisor.advisorName = name;
            advisor.advisorTechnicalName = technicalName;
            advisor.description = description;
            advisor.sprite = Assets.Sprite(name);
            advisor.actions = actions.ToList();
            return advisor;
        }

        // Only this action gets cooldown fields; the other advisors' actions leave them unset.
        var chart = Action("ChartNewTerritory", "Chart new territory", "In 2 turns, three new tiles appear beside the map.");
        chart.actionCoolDownName = "ChartNewTerritoryCoolDown";
        // The charting fires two turns after it is chosen, matching the tooltip's "In 2 turns".
        chart.coolDownForExecutingAction = 2;
        // -1: nothing pending, so the delayed charting fires only two turns after it is chosen.
        chart.currentCoolDown = -1;
        chart.displayNameInCoolDown = "Charting";

        // Pyrotechnician is the only advisor here with two actions.
        return new List<AdvisorData>
        {
            Advisor("Cartographer", "Cartographer", "Charts new land beside the map.", chart),
            Advisor("Geomancer", "Geomancer", "Moves the earth itself.",
                Action("MoveEarth", "Move earth", "Swap two tiles, with what stands on them.")),
            Advisor("Merchant", "Merchant", "Sells building cards for gold.",
                Action("MakeTrade", "Trade", "Buy building cards for gold.")),
            Advisor("Pyrotechnician", "Pyrotechnician", "Burns what you no longer need.",
                Action("DestroyCards", "Destroy a card", "Remove a card from your deck."),
                Action("DemolishBuilding", "Demolish a building", "Destroy a building on the map.")),
            Advisor("Royal Banker", "RoyalBanker", "Keeps the king's coins.",
                Action("BegForCoins", "Beg for coins", "One chance in two to get 20 gold.")),
            Advisor("Witch", "Witch", "Her favours come at a price.",
                Action("MakeAPact", "Make a pact", "Empower a tile; another tile is cursed.")),
        };
    }

    public static List<ActionData> CreateActions()
    {
        ActionData Action(string name, string technicalName, string description)
        {
            var action = CreateAsset<ActionData>(name);
            action.actionName = name;
            action.actionTechnicalName = technicalName;
            action.actionDescription = description;
            action.actionIcon = Assets.Sprite(name);
            return action;
        }

        // Each action's icon is looked up under its display name, such as "Switch Tiles", not
        // under its technical name.
        return new List<ActionData>
        {
            Action("Switch Tiles", "switchTiles", "Swap two tiles, with what stands on them."),
            Action("Next Card To Hand", "NextCardAddToDeckIsAddToHand", "The next card you add to your deck goes straight to your hand."),
        };
    }

    /// <summary>
    /// A tile for each terrain, and a sprite for each terrain and for All.
    /// </summary>
    public static SerializedDictionary<TileType, TileBase> CreateTiles(out SerializedDictionary<TileType, Sprite> sprites)
    {
        // Both dictionaries are keyed by the same terrains, so a terrain from Terrains finds an
        // entry in each. Only sprites also holds All.
        var tiles = new SerializedDictionary<TileType, TileBase>();
        // As an out parameter, sprites must be assigned before the method returns.
        sprites = new SerializedDictionary<TileType, Sprite>();
        foreach (TileType terrain in Terrains)
        {
            var tile = CreateAsset<Tile>(terrain.ToString());
            tile.sprite = Assets.Sprite(terrain.ToString());
            tiles[terrain] = tile;
            sprites[terrain] = tile.sprite;
        }
        sprites[TileType.All] = Assets.Sprite("All");
        return tiles;
    }
}

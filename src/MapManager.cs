using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// Paints the map in Awake, so that the map and its graph exist before any Start reads them.
/// </summary>
public class MapManager : MonoBehaviour
{
    public static MapManager Instance { get; private set; }

    public Tilemap tilemap;

    [SerializeField] private SerializedDictionary<TileType, TileBase> tiles;
    [SerializeField] private int width = 8;
    [SerializeField] private int height = 8;

    [Header("Tile state colors")]
    [SerializeField] private Color empoweredColor = new Color(1f, 0.85f, 0.3f);
    [SerializeField] private Color cursedColor = new Color(0.55f, 0.3f, 0.65f);

    public Dictionary<Vector3Int, TileNode> graph = new Dictionary<Vector3Int, TileNode>();

    /// <summary>
    /// Every cell painted through PaintTile; UpdateGraph checks each against the tilemap.
    /// </summary>
    private readonly HashSet<Vector3Int> paintedCells = new HashSet<Vector3Int>();

    private static readonly Vector3Int[] Directions =
    {
        new Vector3Int(1, 0, 0), new Vector3Int(-1, 0, 0), new Vector3Int(0, 1, 0), new Vector3Int(0, -1, 0)
    };

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        GenerateMap();
        UpdateGraph();
    }

    /// <summary>
    /// Each other terrain gets one random cell so that all are present; the rest is Prairie one
    /// time in two, else any other terrain.
    /// </summary>
    private void GenerateMap()
    {
        var others = tiles.Keys.Where(type => type != TileType.Prairie).ToList();
        var cells = new List<Vector3Int>();
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                cells.Add(new Vector3Int(x, y, 0));
        GameRng.Shuffle(cells);

        for (int i = 0; i < cells.Count; i++)
        {
            TileType type;
            if (i < others.Count) type = others[i];
            else if (GameRng.Next(2) == 0) type = TileType.Prairie;
            else type = others[GameRng.Next(others.Count)];
            PaintTile(type, cells[i]);
        }
    }

    public void PaintTile(TileType type, Vector3Int position)
    {
        tilemap.SetTile(position, tiles[type]);
        paintedCells.Add(position);
    }

    /// <summary>
    /// Nodes of cells still painted keep their state and building; their terrain is read back from
    /// the tile, and each cell is coloured by its node's state.
    /// </summary>
    public void UpdateGraph()
    {
        foreach (var cell in paintedCells.ToList())
        {
            TileBase tile = tilemap.GetTile(cell);
            if (tile == null)
            {
                paintedCells.Remove(cell);
                graph.Remove(cell);
                continue;
            }

            if (!graph.TryGetValue(cell, out var node))
            {
                node = new TileNode { cellPosition = cell, position = tilemap.GetCellCenterWorld(cell) };
                graph[cell] = node;
            }
            node.tileType = tiles.FirstOrDefault(kv => kv.Value == tile).Key;

            Color color = Color.white;
            if (node.state == TileState.Empowered) color = empoweredColor;
            else if (node.state == TileState.Cursed) color = cursedColor;
            tilemap.SetColor(cell, color);
        }

        foreach (var node in graph.Values)
        {
            node.neighbors = Directions
                .Where(direction => graph.ContainsKey(node.cellPosition + direction))
                .Select(direction => graph[node.cellPosition + direction])
                .ToList();
        }
    }

    /// <summary>
    /// The tile must be free and of an allowed terrain; a required neighbour terrain, unless None,
    /// must be on one of the four cells beside it.
    /// </summary>
    public bool CanPlaceHere(BuildingData building, TileNode node)
    {
        if (node == null || node.buildingGameObject != null) return false;
        if ((building.allowedTileTypes & node.tileType) == 0) return false;
        if (building.requiredNeighborTileType == TileType.None) return true;
        return node.neighbors.Any(neighbor => (building.requiredNeighborTileType & neighbor.tileType) != 0);
    }

    /// <summary>
    /// Adds count random tiles, one every delay seconds, on empty cells beside the map.
    /// </summary>
    public IEnumerator GenerateNewTilesAfter(int count, float delay)
    {
        var types = tiles.Keys.ToList();
        for (int i = 0; i < count; i++)
        {
            yield return new WaitForSeconds(delay);

            var border = graph.Keys
                .SelectMany(cell => Directions.Select(direction => cell + direction))
                .Where(cell => !graph.ContainsKey(cell))
                .Distinct()
                .ToList();
            if (border.Count == 0) yield break;

            PaintTile(types[GameRng.Next(types.Count)], border[GameRng.Next(border.Count)]);
            UpdateGraph();
        }
    }
}

/*
 * Copies MapManager.graph into a MapSnapshot and rebuilds the map from one. The rebuild destroys
 * buildings, clears the tilemap and graph, repaints tiles, and calls UpdateGraph so nodes exist.
 * It then restores tile states, respawns buildings on their nodes, updates the graph again, and
 * refreshes tile consumption. Enum names that fail to parse are skipped.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.Tilemaps;

public static class MapSnapshotUtility
{
    public static MapSnapshot CaptureCurrentMap()
    {
        var snap = new MapSnapshot();

        foreach (var kvp in MapManager.Instance.graph)
        {
            Vector3Int pos = kvp.Key;
            TileNode node = kvp.Value;

            snap.tiles.Add(new TileEntry
            {
                x = pos.x, y = pos.y, z = pos.z,
                tileType  = node.tileType.ToString(),
                tileState = node.state.ToString(),
                buildingName = node.buildingGameObject
                    ? (node.buildingGameObject.GetComponent<BuildingBase>()?.buildingData?.buildingName ?? node.buildingGameObject.name)
                    : ""
            });
        }

        return snap;
    }
    public static void ApplyMapSnapshot(MapSnapshot snap)
    {
        // Nettoyage visuel et données
        foreach (var kvp in MapManager.Instance.graph)
        {
            var go = kvp.Value.buildingGameObject;
            // DestroyImmediate removes the buildings before the graph holding their references is
            // cleared; Destroy would defer this to the end of the frame.
            if (go) GameObject.DestroyImmediate(go);
        }
        MapManager.Instance.tilemap.ClearAllTiles();
        MapManager.Instance.graph.Clear();

        // Rejoue tous les tuiles
        foreach (var t in snap.tiles)
        {
            var pos = new Vector3Int(t.x, t.y, t.z);
            // A tile type that fails to parse is not painted. If that leaves no node at the
            // position, its state and building are skipped below.
            if (System.Enum.TryParse<TileType>(t.tileType, out var type))
                MapManager.Instance.PaintTile(type, pos);
        }

        // The graph must be rebuilt here, because the state and building passes look nodes up in
        // it.
        MapManager.Instance.UpdateGraph();

        // Etats
        foreach (var t in snap.tiles)
        {
            var pos = new Vector3Int(t.x, t.y, t.z);
            if (MapManager.Instance.graph.TryGetValue(pos, out var node) &&
                System.Enum.TryParse<TileState>(t.tileState, out var state))
            {
                node.state = state;
            }
        }

        // Bâtiments (BuildingData via ton singleton)
        foreach (var t in snap.tiles)
        {
            if (string.IsNullOrEmpty(t.buildingName)) continue;
            var pos = new Vector3Int(t.x, t.y, t.z);
            if (!MapManager.Instance.graph.TryGetValue(pos, out var node)) continue;

            var db = BuildingDatabase.Instance;
            BuildingData data =
                (db.house && db.house.buildingName == t.buildingName) ? db.house :
                db.buildings.FirstOrDefault(b => b && b.buildingName == t.buildingName);

            if (data != null)
                BuildingBase.Spawn(pos, data, node);
            else
                Debug.LogWarning($"[Snapshot] BuildingData introuvable: {t.buildingName}");
        }

        MapManager.Instance.UpdateGraph();
        TurnManager.Instance.RefreshAllTilesConsumption(true);
    }


}

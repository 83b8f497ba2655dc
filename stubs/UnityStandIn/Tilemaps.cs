// Stand-in for Unity's UnityEngine.Tilemaps: a Tilemap of 1-unit cells from its transform,
// with a tile and a colour for each cell. Written from the game's calls; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject
    {
    }

    public class Tile : TileBase
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Tilemap : Behaviour
    {
        internal readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        readonly Dictionary<Vector3Int, Color> colors = new Dictionary<Vector3Int, Color>();

        public void SetTile(Vector3Int position, TileBase tile)
        {
            colors.Remove(position);
            if (tile) tiles[position] = tile;
            else tiles.Remove(position);
        }

        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out var tile) ? tile : null;

        public bool HasTile(Vector3Int position) => tiles.ContainsKey(position);

        public void ClearAllTiles()
        {
            tiles.Clear();
            colors.Clear();
        }

        public Vector3Int WorldToCell(Vector3 world)
        {
            // Only the transform's position is subtracted here. The rotation, the scale and the
            // Grid's cell size, which Unity's WorldToCell applies, are ignored.
            var local = world - transform.position;
            return new Vector3Int(Mathf.FloorToInt(local.x), Mathf.FloorToInt(local.y), 0);
        }

        public Vector3 GetCellCenterWorld(Vector3Int cell) => transform.position + new Vector3(cell.x + 0.5f, cell.y + 0.5f, cell.z);

        public void SetColor(Vector3Int position, Color color) => colors[position] = color;

        public Color GetColor(Vector3Int position) => colors.TryGetValue(position, out var color) ? color : Color.white;
    }
}

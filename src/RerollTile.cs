using System;
using System.Linq;

/// <summary>
/// A tile without a building gets another terrain at random.
/// </summary>
public class RerollTile : TileCommand
{
    public override void Execute()
    {
        if (tileNode == null || tileNode.buildingGameObject != null) return;

        var otherTypes = Enum.GetValues(typeof(TileType)).Cast<TileType>()
            .Where(type => type != TileType.None && type != TileType.All && type != tileNode.tileType)
            .ToList();
        MapManager.Instance.PaintTile(otherTypes[GameRng.Next(otherTypes.Count)], tileNode.cellPosition);
        Complete();
    }
}

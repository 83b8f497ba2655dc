/*
 * Swaps take two calls: the first stores the clicked node, clicking it again keeps it picked, and
 * a different node swaps with it and completes the command. Cancel forgets the pick.
 */
using UnityEngine;

/// <summary>
/// The first tile clicked is picked; the second swaps terrain, state and building with it.
/// </summary>
public class MoveTile : TileCommand
{
    private TileNode firstTile;

    public override void Execute()
    {
        if (tileNode == null) return;

        if (firstTile == null || firstTile == tileNode)
        {
            firstTile = tileNode;
            Debug.Log($"MoveTile picked {firstTile.cellPosition}");
            return;
        }

        TileNode a = firstTile;
        TileNode b = tileNode;
        TileType typeOfA = a.tileType;
        // PaintTile changes only the tilemap, so each node's tileType stays unchanged until
        // UpdateGraph reads the tiles back.
        MapManager.Instance.PaintTile(b.tileType, a.cellPosition);
        MapManager.Instance.PaintTile(typeOfA, b.cellPosition);
        (a.state, b.state) = (b.state, a.state);
        (a.buildingGameObject, b.buildingGameObject) = (b.buildingGameObject, a.buildingGameObject);

        // Each swapped building moves to its new node's centre and now points at that node.
        foreach (TileNode node in new[] { a, b })
        {
            if (node.buildingGameObject == null) continue;
            node.buildingGameObject.transform.position = node.position;
            node.buildingGameObject.GetComponent<BuildingBase>().tileNode = node;
        }

        Complete();
    }

    public override void Cancel()
    {
        firstTile = null;
    }
}

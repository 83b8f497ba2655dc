/*
 * Destroys the tile's building and completes; with no tile or building it returns without
 * completing.
 */
using UnityEngine;

public class DeleteBuildingOnMap : TileCommand
{
    public override void Execute()
    {
        if (tileNode == null || tileNode.buildingGameObject == null) return;

        Object.Destroy(tileNode.buildingGameObject);
        tileNode.buildingGameObject = null;
        Complete();
    }
}

/// <summary>
/// Marks the command's tile Empowered and completes; without a tile, nothing happens.
/// </summary>
public class EmpowerTileOnly : TileCommand
{
    public override void Execute()
    {
        if (tileNode == null) return;

        tileNode.state = TileState.Empowered;
        Complete();
    }
}

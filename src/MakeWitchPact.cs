using System.Linq;

/// <summary>
/// The clicked tile becomes Empowered and another tile, at random, Cursed.
/// </summary>
public class MakeWitchPact : TileCommand
{
    public override void Execute()
    {
        if (tileNode == null) return;

        tileNode.state = TileState.Empowered;
        var others = MapManager.Instance.graph.Values.Where(node => node != tileNode).ToList();
        if (others.Count > 0)
            others[GameRng.Next(others.Count)].state = TileState.Cursed;
        Complete();
    }
}

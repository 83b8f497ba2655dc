using UnityEngine;

/// <summary>
/// A command that acts on the tile MapClickHandler hands it; it stays pending until the tile
/// suits it.
/// </summary>
public abstract class TileCommand : ICommand
{
    public TileNode tileNode;

    public abstract void Execute();

    public virtual void Cancel()
    {
    }

    /// <summary>
    /// The map changed: the graph and consumption follow, and the command confirms itself.
    /// </summary>
    protected void Complete()
    {
        MapManager.Instance.UpdateGraph();
        TurnManager.Instance.RefreshAllTilesConsumption();
        ActionManager.Instance.ConfirmCommandExecuted(this);
    }
}

/*
 * MoveEarth makes MoveTile the pending command, switches to ActionMoveTile, and closes the advisor
 * panel with instructions that stay until hidden.
 */
using UnityEngine;

public class GeomancerBehavior : AdvisorBehavior
{
    public override string technicalName => "Geomancer";
    
    public void MoveEarth()
    {
        ActionManager.Instance.SetCommand(new MoveTile());
        GameManager.Instance.ChangeState(GameState.ActionMoveTile);
        TriggerClosePanelEvent("Click a tile, then click the destination to move it.");
    }
}

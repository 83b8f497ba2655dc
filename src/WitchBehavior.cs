/*
 * The witch's pact shows its message, installs a MakeWitchPact command and then switches the game
 * to ActionEmpower. The command is set before the state change.
 */
using UnityEngine;

public class WitchBehavior : AdvisorBehavior
{
    public override string technicalName => "Witch";
    public void MakeAPact()
    {

        TriggerClosePanelEvent("The witch lets you empower a tile, but another one will be cursed.");
        
        ActionManager.Instance.SetCommand(new MakeWitchPact());
        GameManager.Instance.ChangeState(GameState.ActionEmpower);
    }
  
   
}

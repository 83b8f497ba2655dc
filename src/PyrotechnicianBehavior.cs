/*
 * DestroyCards makes DeleteCardFromDeck pending and opens the deck view without changing the game
 * state. DemolishBuilding makes DeleteBuildingOnMap pending and switches to ActionDeleteBuilding.
 */
using UnityEngine;

public class PyrotechnicianBehavior : AdvisorBehavior
{
    public override string technicalName => "Pyrotechnician";
    
    public void DestroyCards()
    {
        ActionManager.Instance.SetCommand(new DeleteCardFromDeck());
        TriggerClosePanelEvent();
        DeckManager.Instance.DisplayCardCollection(DeckManager.Instance.deckCards, "Deck");
    } 
    
    public void DemolishBuilding()
    {
        Debug.Log("DemolishBuilding");
        TriggerClosePanelEvent();
        ActionManager.Instance.SetCommand(new DeleteBuildingOnMap());
        GameManager.Instance.ChangeState(GameState.ActionDeleteBuilding);
    }
}

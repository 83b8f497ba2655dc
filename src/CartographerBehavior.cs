/*
 * The Cartographer advisor. ChartNewTerritory only announces the delay taken from the action's
 * coolDownForExecutingAction. ChartNewTerritoryCoolDown starts MapManager's tile generation
 * coroutine on this component.
 */
using System.Linq;
using UnityEngine;

public class CartographerBehavior : AdvisorBehavior
{
    public override string technicalName => "Cartographer";
    
    public void ChartNewTerritory()
    {
        var advisor = AdvisorsManager.Instance.GetAdvisorData(technicalName);
        // Returns silently, with no message, if the advisor or the action entry is missing.
        if (advisor == null) return;

        var action = advisor.actions.FirstOrDefault(act => act.actionName == "ChartNewTerritory");
        if (action == null) return;
        
        TriggerClosePanelEvent($"Cartography in progress — the result will be available in {action.coolDownForExecutingAction} days.", true);
    }
    
    public void ChartNewTerritoryCoolDown()
    {
        Debug.Log("ChartNewTerritoryCoolDown");
        StartCoroutine(MapManager.Instance.GenerateNewTilesAfter(3, 1f));
    }
}

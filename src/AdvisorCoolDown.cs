/*
 * Shows one advisor action's remaining cooldown as a number, with a one-line tooltip while the
 * pointer hovers over it. SetUp must run first. It writes the text and tooltip only once, so later
 * cooldown changes appear only after SetUp is called again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AdvisorCoolDown : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    public Image advisorIcon;
    public TextMeshProUGUI cooldown;

    [SerializeField]
    private AdvisorData advisorData;
    
    [SerializeField]
    private AdvisorBehavior specificBehavior;

    public string tooltipText;
    
    public void SetUp(AdvisorData _advisorData, AdvisorData.AdvisorAction advisorAction)
    {
        var factory = FindFirstObjectByType<AdvisorBehaviorFactory>();
        advisorData = _advisorData;
        specificBehavior = factory.GetBehavior(_advisorData);

        // For an action whose displayName is "Build" and whose currentCoolDown is 3, the tooltip
        // reads "Build in 3 turn" and the counter shows "3".
        tooltipText = $"{advisorAction.displayName} in {advisorAction.currentCoolDown} turn";
        cooldown.text = $"{advisorAction.currentCoolDown}";
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SimpleTooltipManager.Instance.ShowTooltip(tooltipText);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SimpleTooltipManager.Instance.HideTooltip();
    }
}

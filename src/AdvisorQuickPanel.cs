/*
 * Fills a compact advisor card with an icon, a marker for this turn's availability and a marker
 * for next turn's prediction. Both markers are picked from the same three sprites. SetUp stores
 * the advisor data and must run before any hover, because OnPointerEnter builds its tooltip from
 * that stored data on every entry. Hiding goes through the shared tooltip manager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AdvisorQuickPanel : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    public Image advisorIcon;
    public Image advisorNextTurnDisponibilityIcon;
    public Image advisorCurrentTurnDisponibilityIcon;

    [SerializeField]
    private AdvisorData advisorData;
    
    [SerializeField]
    private AdvisorBehavior specificBehavior;

    public Sprite certainPredictionSprite;
    public Sprite possiblePredictionSprite;
    public Sprite impossiblePredictionSprite;

    public void SetUp(AdvisorData _advisorData)
    {
        var factory = FindFirstObjectByType<AdvisorBehaviorFactory>();
        advisorData = _advisorData;
        specificBehavior = factory.GetBehavior(_advisorData);
        
        // Without a sprite on the data, the icon keeps whatever sprite the prefab already had.
        if(_advisorData.sprite)
        {
            advisorIcon.sprite = _advisorData.sprite;
        }

        // An unavailable advisor is tinted 30% grey at full opacity, and its current-turn marker
        // shows the impossible sprite. White restores the untinted sprite.
        if (!_advisorData.isAvailableThisTurn)
        {
            advisorIcon.color = new Color(0.3f, 0.3f, 0.3f, 1f);
            advisorCurrentTurnDisponibilityIcon.sprite = impossiblePredictionSprite;
        }
        else
        {
            advisorIcon.color = Color.white;
            advisorCurrentTurnDisponibilityIcon.sprite = certainPredictionSprite;
        }

        // A prediction value outside these three cases leaves the previous next-turn sprite in
        // place.
        switch (_advisorData.prediction)
        {
            case AdvisorPrediction.Certain:
                advisorNextTurnDisponibilityIcon.sprite = certainPredictionSprite;
                break;
            case AdvisorPrediction.Possible:
                advisorNextTurnDisponibilityIcon.sprite = possiblePredictionSprite;
                break;
            case AdvisorPrediction.Impossible:
                advisorNextTurnDisponibilityIcon.sprite = impossiblePredictionSprite;
                break;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The tooltip is rebuilt on each hover, so it reflects the data's current values. <b> is
        // TextMeshPro rich text. The prediction is printed by its enum name, for example
        // "Possible". Each action then adds its own tooltip line.
        string tooltip = $"<b>{advisorData.advisorName}</b>\n";
        tooltip += $"Available : {(advisorData.isAvailableThisTurn ? "Yes" : "No")}\n";
        tooltip += $"Available on next turn : {advisorData.prediction}\n";
        foreach (AdvisorData.AdvisorAction action in advisorData.actions)
        {
            tooltip += $"{action.tooltipText}\n";
        }
        SimpleTooltipManager.Instance.ShowTooltip(tooltip);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SimpleTooltipManager.Instance.HideTooltip();
    }
}

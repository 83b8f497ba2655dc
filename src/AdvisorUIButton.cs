/*
 * Shows an advisor action button's tooltip text while hovered and hides it on exit or click.
 * AdvisorUI fills textReference and textTooltip when it generates the button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class AdvisorUIButton : MonoBehaviour, IPointerEnterHandler,IPointerExitHandler,IPointerClickHandler
{
    public TextMeshProUGUI textReference;
    public string textTooltip;

    public void OnPointerClick(PointerEventData eventData)
    {
        SimpleTooltipManager.Instance.HideTooltip();
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        SimpleTooltipManager.Instance.ShowTooltip(textTooltip);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SimpleTooltipManager.Instance.HideTooltip();
    }

}

/*
 * Shows a warning tooltip while the pointer is over this element and the hand holds at least the
 * maximum number of cards.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EndTurnToolTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Set by the pointer events, and Update uses it so the check runs only while the pointer is
    /// over the element.
    /// </summary>
    private bool isHovering = false;

    public void OnPointerEnter(PointerEventData eventData)
    {
        isHovering = true;
        CheckAndShowTooltip();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHovering = false;
        // Leaving always hides the tooltip, whatever the hand size.
        SimpleTooltipManager.Instance.HideTooltip();
    }

    void Update()
    {
        if (isHovering)
        {
            // Checking again every frame lets the tooltip appear or vanish as the hand size
            // changes, for instance after a right-click discard, without moving the pointer.
            CheckAndShowTooltip();
        }
    }

    void CheckAndShowTooltip()
    {
        if (DeckManager.Instance.handCards.Count >= GameManager.Instance.maximumNumbersOfCardsInHand)
        {
            string message = $"You have {GameManager.Instance.maximumNumbersOfCardsInHand} cards in your Hand.\n" +
                             "To draw new cards next turn, discard some by right-clicking them.";
            SimpleTooltipManager.Instance.ShowTooltip(message);
        }
        else
        {
            SimpleTooltipManager.Instance.HideTooltip();
        }
    }
}

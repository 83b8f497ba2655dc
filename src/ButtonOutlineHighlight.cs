/*
 * Swaps the Outline's colour and distance while the pointer is over the object, then restores the
 * values captured in Awake on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Outline))]
public class ButtonOutlineHighlight : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Color highlightColor = Color.yellow;
    [SerializeField] private float highlightThickness = 3f;

    private Outline outline;
    private Color originalColor;
    private float originalThickness;

    void Awake()
    {
        outline = GetComponent<Outline>();
        originalColor = outline.effectColor;
        // Only the x distance is kept, and on exit it is applied to both axes.
        originalThickness = outline.effectDistance.x;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        outline.effectColor = highlightColor;
        outline.effectDistance = new Vector2(highlightThickness, highlightThickness);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        outline.effectColor = originalColor;
        outline.effectDistance = new Vector2(originalThickness, originalThickness);
    }
}

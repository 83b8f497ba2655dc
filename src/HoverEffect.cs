/*
 * Shows elementToShow when OnPointerEnter is called and hides it when OnPointerExit is called.
 */
using UnityEngine;

public class HoverEffect : MonoBehaviour
{
    public GameObject elementToShow;

    public void OnPointerEnter()
    {
        // Both methods do nothing when no element is assigned.
        if (elementToShow != null)
        {
            elementToShow.SetActive(true);
        }
    }

    public void OnPointerExit()
    {
        if (elementToShow != null)
        {
            elementToShow.SetActive(false);
        }
    }
}

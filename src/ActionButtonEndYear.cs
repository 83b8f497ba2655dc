/*
 * Exposes one TextMeshPro text field, assigned in the Inspector, for other code to fill.
 */
using TMPro;
using UnityEngine;

public class ActionButtonEndYear : MonoBehaviour
{
    public TextMeshProUGUI charges;
}

/*
 * Exposes one TextMeshPro text field, assigned in the Inspector, for other code to fill.
 */
using TMPro;
using UnityEngine;

public class ActionChargesSimpleDisplay : MonoBehaviour
{
    public TextMeshProUGUI text;
}

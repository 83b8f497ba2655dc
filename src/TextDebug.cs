/*
 * Writes the given string into the TextMeshPro text on this GameObject.
 */
using TMPro;
using UnityEngine;

public class TextDebug : MonoBehaviour
{
    public void Generate(string text)
    {
        var textMesh = transform.GetComponent<TextMeshProUGUI>();
        textMesh.text = text;
    }
}

/*
 * Shows the hand size against the hand limit every frame, for example "5 / 7", in red only when
 * the two are equal.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HandCounter : MonoBehaviour
{
    TextMeshProUGUI text;
    private void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        text.text =  DeckManager.Instance.handCards.Count + " / " + GameManager.Instance.maximumNumbersOfCardsInHand;

        // Only exact equality turns the text red, so a count above the limit shows in black.
        if(DeckManager.Instance.handCards.Count == GameManager.Instance.maximumNumbersOfCardsInHand)
        {
            text.color = Color.red;
        } else
        {
            text.color = Color.black;
        }
    }
}

/*
 * Prices the parent card as the sum of the gold gains of its building's output resources and shows
 * that price on the button. Buy spends the gold, adds the card to the deck and destroys the card
 * view. Setup must run first, or Buy reads an unset CardUI.
 */
using TMPro;
using UnityEngine;

public class CardUIBuyButton : MonoBehaviour
{
    public GameObject buyButton;
    private CardUI cardUI;
    private int price;
    public void Setup()
    {
        cardUI = GetComponentInParent<CardUI>();
        price = 0;
        foreach(var resource in cardUI.Card.GetBuildingData().outputResources)
        {
            price += resource.goldGain;
        }
        buyButton.GetComponentInChildren<TextMeshProUGUI>().text = $"Buy ({price})";
    }

    public void Buy()
    {
        // With too little gold, Buy does nothing at all.
        if (GameManager.Instance.Gold >= price)
        {
            GameManager.Instance.Gold -= price;
            DeckManager.Instance.AddToDeck(cardUI.Card);
            Destroy(cardUI.gameObject);
        }
    }
}

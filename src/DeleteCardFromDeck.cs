using UnityEngine;

/// <summary>
/// Takes the card picked in the deck view out of the deck and the discard pile.
/// </summary>
public class DeleteCardFromDeck : ICommand
{
    private CardBase card;
    private GameObject cardObject;

    public void Init(CardBase card, GameObject cardObject)
    {
        this.card = card;
        this.cardObject = cardObject;
    }

    public void Execute()
    {
        if (card == null) return;

        DeckManager.Instance.deckCards.Remove(card);
        DeckManager.Instance.discardedCards.Remove(card);
        Object.Destroy(cardObject);
        DeckManager.Instance.UpdateNumberOfRemainingCardsDisplay();
        ActionManager.Instance.ConfirmCommandExecuted(this);
    }

    public void Cancel()
    {
    }
}

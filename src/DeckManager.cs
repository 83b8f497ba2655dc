using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns the deck, the discard pile and the hand's card views; cards are drawn from the front of
/// the deck.
/// </summary>
public class DeckManager : MonoBehaviour
{
    public static DeckManager Instance { get; private set; }

    [Header("Cards")]
    public List<CardBase> deckCards = new List<CardBase>();
    public List<CardBase> discardedCards = new List<CardBase>();
    public List<CardUI> handCards = new List<CardUI>();

    [Header("Areas")]
    public Transform handArea;
    public Transform deckArea;
    public Transform discardArea;
    [SerializeField] private float cardSpacing = 120f;
    [SerializeField] private Vector3 drawRevealOffset = new Vector3(0f, 300f, 0f);

    [Header("Prefab")]
    [SerializeField] private GameObject cardUIPrefab;

    [Header("UI")]
    [SerializeField] private TextMeshProUGUI remainingCardsText;
    [SerializeField] private GameObject deckViewPanel;
    [SerializeField] private TextMeshProUGUI deckViewTitle;
    [SerializeField] private Transform deckViewContainer;
    [SerializeField] private Image buildingPreview;

    private BuildingData buildingToBuild;

    /// <summary>
    /// Cards discarded at the end of the last turn; the next draw is one more than this.
    /// </summary>
    public int LastDiscardedCount { get; set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// While a NextCardAddToDeckIsAddToHandCommand is pending, the card goes to the hand instead
    /// and the command is cleared; the state stays with the screen that called AddToDeck.
    /// </summary>
    public void AddToDeck(CardBase card)
    {
        if (ActionManager.Instance.GetCurrentCommand() is NextCardAddToDeckIsAddToHandCommand)
        {
            CardUI cardUI = Instantiate(cardUIPrefab, deckArea.position, Quaternion.identity, handArea).GetComponent<CardUI>();
            cardUI.Populate(card);
            cardUI.ShowFaceUp();
            handCards.Add(cardUI);
            cardUI.AddACardDirectToHandAnimation(GetHandSlot(handCards.Count - 1));
            ActionManager.Instance.ClearAction();
        }
        else
        {
            deckCards.Add(card);
        }

        UpdateNumberOfRemainingCardsDisplay();
    }

    /// <summary>
    /// mustDraw, when it is in the deck, is the first of the count cards drawn.
    /// </summary>
    public IEnumerator DrawMultipleCards(int count, float delay, CardBase mustDraw = null)
    {
        int drawn = 0;
        if (mustDraw != null && deckCards.Contains(mustDraw))
        {
            DrawCard(mustDraw);
            drawn++;
            yield return new WaitForSeconds(delay);
        }

        for (; drawn < count && deckCards.Count > 0; drawn++)
        {
            DrawCard(deckCards[0]);
            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// When the deck runs out, the shuffled discard pile becomes the deck; drawing stops when both
    /// are empty.
    /// </summary>
    public IEnumerator DrawWithRefill(int count, float delay)
    {
        for (int i = 0; i < count; i++)
        {
            if (deckCards.Count == 0)
            {
                if (discardedCards.Count == 0) yield break;

                GameRng.Shuffle(discardedCards);
                deckCards.AddRange(discardedCards);
                discardedCards.Clear();
            }

            DrawCard(deckCards[0]);
            yield return new WaitForSeconds(delay);
        }
    }

    private void DrawCard(CardBase card)
    {
        deckCards.Remove(card);

        CardUI cardUI = Instantiate(cardUIPrefab, deckArea.position, Quaternion.Euler(0f, 180f, 0f), handArea).GetComponent<CardUI>();
        cardUI.Populate(card);
        cardUI.ShowFaceDown();
        handCards.Add(cardUI);
        cardUI.DrawCardAnimation(handArea.position + drawRevealOffset, GetHandSlot(handCards.Count - 1));

        UpdateNumberOfRemainingCardsDisplay();
    }

    private Vector3 GetHandSlot(int index)
    {
        return handArea.position + new Vector3(index * cardSpacing, 0f, 0f);
    }

    public void RefreshandCardsPosition()
    {
        for (int i = 0; i < handCards.Count; i++)
            handCards[i].Move(GetHandSlot(i));
    }

    /// <summary>
    /// Played or discarded: the card leaves the hand for the discard pile.
    /// </summary>
    public void DiscardCardFromHand(CardUI cardUI)
    {
        handCards.Remove(cardUI);
        discardedCards.Add(cardUI.Card);
        cardUI.SendCardToDiscardAnimation();
        RefreshandCardsPosition();
        UpdateNumberOfRemainingCardsDisplay();
    }

    public IEnumerator DiscardMarkedCardsWithDelay(float delay)
    {
        var marked = handCards.Where(cardUI => cardUI.Card.cardState == CardBase.CardState.toDiscard).ToList();
        LastDiscardedCount = marked.Count;

        foreach (CardUI cardUI in marked)
        {
            cardUI.Card.cardState = CardBase.CardState.idle;
            DiscardCardFromHand(cardUI);
            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// Counted as discarded, so that the next year's first draw refills the hand.
    /// </summary>
    public IEnumerator DiscardEntireHand()
    {
        var hand = handCards.ToList();
        LastDiscardedCount = hand.Count;

        foreach (CardUI cardUI in hand)
        {
            cardUI.Card.cardState = CardBase.CardState.idle;
            DiscardCardFromHand(cardUI);
        }
        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator DumpDeckToDiscard()
    {
        discardedCards.AddRange(deckCards);
        deckCards.Clear();
        UpdateNumberOfRemainingCardsDisplay();
        yield break;
    }

    public List<CardBase> GetAllCards(bool deckOnly, bool includeHand)
    {
        var cards = new List<CardBase>(deckCards);
        if (!deckOnly) cards.AddRange(discardedCards);
        if (includeHand) cards.AddRange(handCards.Select(cardUI => cardUI.Card));
        return cards;
    }

    public void UpdateNumberOfRemainingCardsDisplay()
    {
        remainingCardsText.text = $"Deck: {deckCards.Count}  Discard: {discardedCards.Count}";
    }

    /// <summary>
    /// Null clears the building to place and hides its preview.
    /// </summary>
    public void SelectBuildingToBuild(BuildingData buildingData)
    {
        buildingToBuild = buildingData;
        buildingPreview.gameObject.SetActive(buildingData != null);
        if (buildingData != null) buildingPreview.sprite = buildingData.buildingIcon;
    }

    /// <summary>
    /// The card leaves the hand and the game.
    /// </summary>
    public void DestroyACardFromHand(CardUI cardUI)
    {
        handCards.Remove(cardUI);
        Destroy(cardUI.gameObject);
        RefreshandCardsPosition();
    }

    public void DisplayCardCollection(List<CardBase> cards, string title)
    {
        GameManager.Instance.ChangeState(GameState.ViewDeck);
        deckViewPanel.SetActive(true);
        deckViewTitle.text = title;

        foreach (Transform child in deckViewContainer)
            Destroy(child.gameObject);

        foreach (CardBase card in cards)
        {
            CardUI cardUI = Instantiate(cardUIPrefab, deckViewContainer).GetComponent<CardUI>();
            cardUI.Populate(card);
            cardUI.ShowFaceUp();
        }
    }

    public void HideDeckUi()
    {
        if (ActionManager.Instance.GetCurrentCommand() is DeleteCardFromDeck)
            ActionManager.Instance.CancelCurrentAction();
        deckViewPanel.SetActive(false);
        GameManager.Instance.ChangeState(GameState.Idle);
    }
}

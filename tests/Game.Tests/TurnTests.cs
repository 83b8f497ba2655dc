/*
 * Plays turns and years through the end-turn flow. Each test starts from a dealt first turn and
 * checks how right-click marks, end-turn draws and discards, the end-of-turn choice (take, burn or
 * skip), the taxes check at year end, the seven-card hand limit and refilling the deck from the
 * discard pile change the hand, deck, discard pile, gold, year and game state. Turns count from
 * zero: three ended turns leave the counter at 3, and the calendar marks the fourth entry.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class TurnTests : GameTest
{
    public TurnTests()
    {
        StartFirstTurn();
    }

    /// <summary>Ends the year's last turn, the taxes turn, with that much gold.</summary>
    private static void EndYearWithGold(int gold)
    {
        // Setting the counter to 5 makes the next EndTurn end the year, so the taxes check runs
        // right away.
        TurnManager.Instance.currentNumberTurn = 5;
        GameManager.Instance.Gold = gold;
        EndTurn();
    }

    [Fact]
    public void RightClicksMarkAndUnmarkACardAndEndTurnDiscardsTheMarkedOnesAndDrawsOneMore()
    {
        var card = Deck.handCards[1];
        // The second argument 1 makes this a right click, which toggles the discard mark.
        Click(card.gameObject, 1);
        Assert.Equal(CardBase.CardState.toDiscard, card.Card.cardState);
        Click(card.gameObject, 1);
        Assert.Equal(CardBase.CardState.idle, card.Card.cardState);
        Click(card.gameObject, 1);
        Click(Deck.handCards[2].gameObject, 1);

        // The two marked cards are discarded before the draw, and the choice is skipped so only
        // the discard and the draw are checked.
        EndTurn();
        SkipChoice();

        Assert.Contains(card.Card, Deck.discardedCards);
        Assert.Equal(2, Deck.discardedCards.Count);
        // From four cards, two are discarded and three drawn: the two replaced plus one more,
        // giving five.
        Assert.Equal(5, Deck.handCards.Count);
        Assert.Equal(CardBase.CardState.idle, card.Card.cardState);
    }

    [Fact]
    public void TheEndOfTurnChoiceTakesANewCardBurnsACardOrSkips()
    {
        int owned = Deck.GetAllCards(false, true).Count;
        EndTurn();
        var newCard = At("Canvas/EndTurnChoice/EndTurnChoicePanel/NewCards").transform.GetChild(1).GetComponent<CardUI>();
        // OK stays disabled until a card is picked.
        Assert.False(At("Canvas/EndTurnChoice/EndTurnChoicePanel/OK").GetComponent<UnityEngine.UI.Button>().interactable);
        Click(newCard.gameObject);
        // The face-down pick flips: once face up, it still turns from edge-on back to the front.
        Player.Click(At("Canvas/EndTurnChoice/EndTurnChoicePanel/OK"));
        float turned = 0f;
        // For 15 frames this records the largest y rotation seen while the card reports FaceUp; a
        // value between 30 and 90 degrees shows the face flips before the turn ends.
        for (int frame = 0; frame < 15; frame++)
        {
            Player.Step();
            if (newCard.State == VisualState.FaceUp) turned = Mathf.Max(turned, newCard.transform.localRotation.eulerAngles.y);
        }
        Assert.InRange(turned, 30f, 90f);
        Player.Settle();
        Assert.Contains(newCard.Card, Deck.GetAllCards(false, true));
        Assert.Equal(owned + 1, Deck.GetAllCards(false, true).Count);

        EndTurn();
        var burnt = At("Canvas/EndTurnChoice/EndTurnChoicePanel/BurnCards").transform.GetChild(0).GetComponent<CardUI>().Card;
        Click(At("Canvas/EndTurnChoice/EndTurnChoicePanel/BurnCards").transform.GetChild(0).gameObject);
        Click("Canvas/EndTurnChoice/EndTurnChoicePanel/OK");
        Assert.DoesNotContain(burnt, Deck.GetAllCards(false, true));
        // Burning a card cancels the earlier gain, so the owned count is back where it started.
        Assert.Equal(owned, Deck.GetAllCards(false, true).Count);

        EndTurn();
        SkipChoice();
        Assert.Equal(owned, Deck.GetAllCards(false, true).Count);
        // After three ended turns the counter is 3, and calendar child 3 reads Turn 4.
        Assert.Equal(3, TurnManager.Instance.currentNumberTurn);
        Assert.Equal("> Turn 4", At("Canvas/Calendar/Turns").transform.GetChild(3).GetComponentInChildren<TMPro.TMP_Text>().text);
    }

    [Fact]
    public void PaidTaxesStartTheNextYearWithDoubleTaxesNoGoldAndANewHouse()
    {
        EndYearWithGold(120);
        Assert.Contains("taxes paid", TextAt("Canvas/EndYear/EndYearPanel/Title"));
        // 120 gold covers the first year's taxes of 100.
        Assert.StartsWith("Gold: 120 / 100 G", TextAt("Canvas/EndYear/EndYearPanel/Score"));

        Click("Canvas/EndYear/EndYearPanel/Continue");
        Assert.Equal("Year 2", TextAt("Canvas/BeginYear/BeginYearPanel/Year"));
        Assert.True(At("Canvas/BeginYear/BeginYearPanel/GainANewHouse").activeSelf);
        StartFirstTurn();

        Assert.Equal(2, TurnManager.Instance.year);
        // Taxes double to 200 in the second year, and the gold from the first year is gone.
        Assert.Equal(200, TurnManager.Instance.Taxes);
        Assert.Equal(0, GameManager.Instance.Gold);
        Assert.Equal(2, Deck.GetAllCards(false, true).OfType<CardBuildingHouse>().Count());
        Assert.Equal(5, Deck.handCards.Count);
        Assert.Equal(GameState.Idle, GameManager.Instance.gameState);
    }

    [Fact]
    public void UnpaidTaxesEndTheGame()
    {
        EndYearWithGold(99);

        Assert.StartsWith("Game over", TextAt("Canvas/EndYear/EndYearPanel/Title"));
        // Either the Continue button is missing or it is inactive; both satisfy this check.
        Assert.DoesNotContain(At("Canvas/EndYear/EndYearPanel").transform.Cast<Transform>(), t => t.name == "Continue" && t.gameObject.activeSelf);
        Assert.Equal(GameState.EndGame, GameManager.Instance.gameState);
        Assert.Equal(1, TurnManager.Instance.year);

        // The end-year panel covers End turn: the lost game cannot be played on.
        int score = ScoreManager.Instance.runScore;
        EndTurn();
        Assert.Equal(GameState.EndGame, GameManager.Instance.gameState);
        Assert.Equal(1, TurnManager.Instance.year);
        Assert.Equal(99, GameManager.Instance.Gold);
        Assert.Equal(score, ScoreManager.Instance.runScore);
    }

    [Fact]
    public void AFullHandDrawsNothingAndTheEndTurnButtonSaysSo()
    {
        while (Deck.handCards.Count < 7) DrawBuilding("Farm");
        Player.Hover(At("Canvas/EndTurn"));
        Assert.StartsWith("You have 7 cards", TextAt("Canvas/Tooltip/TooltipPanel/Text"));

        EndTurn();
        SkipChoice();
        // With a full hand the end-of-turn draw adds nothing.
        Assert.Equal(7, Deck.handCards.Count);
    }

    [Fact]
    public void DrawingRefillsTheDeckFromTheDiscardPileAndStopsWhenBothAreEmpty()
    {
        int owned = Deck.deckCards.Count;
        // Both coroutines start in this order, and Settle runs them until done, so the whole deck
        // is in the discard pile before the draw refills from it.
        Deck.StartCoroutine(Deck.DumpDeckToDiscard());
        Deck.StartCoroutine(Deck.DrawWithRefill(2, 0f));
        Player.Settle();
        Assert.Equal(6, Deck.handCards.Count);
        // Drawing two refilled the deck from the discard pile, left the pile empty and kept the
        // rest of the cards in the deck.
        Assert.Equal(owned - 2, Deck.deckCards.Count);
        Assert.Empty(Deck.discardedCards);

        // Only owned - 2 cards remain, so asking for owned draws them all and stops when deck and
        // discard are both empty: 6 + owned - 2 = 4 + owned.
        Deck.StartCoroutine(Deck.DrawWithRefill(owned, 0f));
        Player.Settle();
        Assert.Equal(4 + owned, Deck.handCards.Count);
        Assert.Empty(Deck.deckCards);
    }
}

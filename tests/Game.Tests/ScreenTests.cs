/*
 * Drives screens through simulated input and checks what they show: the deck counter, the deck
 * view and card details, the merchant's buying and rerolling, the gold bar's milestones, and the
 * camera's drag and zoom limits. Every test starts from the first turn dealt by the constructor,
 * and each action is followed by assertions on the texts, child counts and game state it leaves.
 */
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
    public ScreenTests()
    {
        // xUnit builds a new instance for each test, so every test starts from a freshly dealt
        // first turn.
        StartFirstTurn();
    }

    [Fact]
    public void TheDeckViewListsTheDeckAndHoversShowCountsAndDetails()
    {
        Player.Hover(At("Canvas/Deck"));
        Assert.Equal($"Deck: {Deck.deckCards.Count}  Discard: 0", TextAt("Canvas/Deck/RemainingCards"));

        Click("Canvas/Deck");
        Assert.Equal(GameState.ViewDeck, GameManager.Instance.gameState);
        Assert.Equal("Deck", TextAt("Canvas/DeckView/Title"));
        Assert.Equal(Deck.deckCards.Count, At("Canvas/DeckView/Cards").transform.childCount);
        Click("Canvas/DeckView/Close");
        Assert.Equal(GameState.Idle, GameManager.Instance.gameState);

        var mill = DrawBuilding("Mill");
        Player.Hover(mill.gameObject);
        Assert.Equal("Mill", TextAt("Canvas/CardDetails/CardInfo/TitleBackground/Title"));
        // The chain text spans several lines; newlines are replaced so it compares as one string.
        Assert.Equal("Needs: Wheat | Makes: Flour | Used by: Bakery, Patisserie",
            TextAt("Canvas/CardDetails/CardInfo/ChainViewer/Chain").Replace("\n", " | "));
    }

    [Fact]
    public void TheMerchantSellsForGoldAndRerollsForTen()
    {
        // Next Card To Hand, then the shop: the first card bought goes to the hand, the shop stays.
        Click(Draw(Deck.deckCards.OfType<CardAction>().First(c => c.GetName() == "Next Card To Hand")).gameObject);
        Advise("Trade");
        var shop = At("Canvas/Merchant/Shop/ShopCards").transform;
        var offer = shop.GetChild(0).GetComponent<CardUI>();
        // A shop card's price is the sum of the gold gains of its building's output resources.
        int price = offer.Card.GetBuildingData().outputResources.Sum(r => r.goldGain);
        Assert.Equal($"Buy ({price})", TextAt("Canvas/Merchant/Shop/ShopCards/ShopCard(Clone)/Buy/Text"));

        // This first click buys nothing: the card does not reach the hand and the shop keeps all
        // five cards.
        Click(offer.GetComponent<CardUIBuyButton>().buyButton);
        Assert.DoesNotContain(Deck.handCards, c => c.Card == offer.Card);
        Assert.Equal(5, shop.childCount);

        // With enough gold, the earlier Next Card To Hand action sends this purchase to the hand,
        // and the shop stays open with one card fewer.
        GameManager.Instance.Gold = 100;
        Click(offer.GetComponent<CardUIBuyButton>().buyButton);
        Assert.Contains(Deck.handCards, c => c.Card == offer.Card);
        Assert.Equal(GameState.MerchantUI, GameManager.Instance.gameState);
        Assert.Equal(100 - price, GameManager.Instance.Gold);
        Assert.Equal(4, shop.childCount);

        offer = shop.GetChild(0).GetComponent<CardUI>();
        GameManager.Instance.Gold = 100;
        // Once that action is used up, a further purchase goes into the deck instead of the hand.
        Click(offer.GetComponent<CardUIBuyButton>().buyButton);
        Assert.Contains(offer.Card, Deck.deckCards);
        Assert.Equal(3, shop.childCount);

        Click("Canvas/Merchant/Shop/Reroll");
        // Gold was reset to 100, the second purchase took its price and the reroll took 10, hence
        // 90 minus that price; the shop refills to five cards.
        Assert.Equal(90 - offer.Card.GetBuildingData().outputResources.Sum(r => r.goldGain), GameManager.Instance.Gold);
        Assert.Equal(5, shop.childCount);
        // At 9 gold the ten-gold reroll is refused, so gold stays at 9.
        GameManager.Instance.Gold = 9;
        Click("Canvas/Merchant/Shop/Reroll");
        Assert.Equal(9, GameManager.Instance.Gold);

        Click("Canvas/Merchant/Shop/Exit");
        Assert.Equal(GameState.Idle, GameManager.Instance.gameState);
    }

    [Fact]
    public void TheGoldBarMarksTheMilestonesReached()
    {
        GameManager.Instance.Gold = 125;
        Player.Settle();
        // Each milestone clone on the bar has a child named Reached whose active flag marks
        // whether that milestone has been passed.
        var reached = Below(At("Canvas/GoldUI/GoldBar")).Where(go => go.name == "Milestone(Clone)")
            .Select(m => m.transform.Cast<Transform>().First(t => t.name == "Reached").gameObject.activeSelf);
        // At 125 gold the first two of the three milestones count as reached and the third does
        // not.
        Assert.Equal(new[] { true, true, false }, reached);
        Assert.Equal("125 G", TextAt("Canvas/GoldUI/GoldBar/GoldText"));
    }

    [Fact]
    public void TheCameraDragsAndZoomsWithinItsLimits()
    {
        var cam = Camera.main;
        Player.Run(new StringReader("drag 0 0 2 2"), TextWriter.Null);
        // The camera moves on x and y while z stays at -10.
        Assert.Equal(new Vector3(3f, 3f, -10f), cam.transform.position);

        Player.Run(new StringReader("drag 0 0 500 500"), TextWriter.Null);
        // A very large drag stops at -50 on both axes.
        Assert.Equal(new Vector3(-50f, -50f, -10f), cam.transform.position);

        Player.Run(new StringReader("scroll 100"), TextWriter.Null);
        // Zoom is held between an orthographic size of 5 and 20, and zooming leaves the position
        // within ±50.
        Assert.Equal(5f, cam.orthographicSize);
        Assert.InRange(cam.transform.position.x, -50f, 50f);

        Player.Run(new StringReader("scroll -100"), TextWriter.Null);
        Assert.Equal(20f, cam.orthographicSize);
    }
}

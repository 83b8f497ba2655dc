/*
 * These tests drive the action buttons, the advisors and the action cards through clicks, as a
 * player would. Each test starts the first turn and paints row 0 as Prairie, Water and CropField
 * at x = 0, 1 and 2, so every assertion can compare a tile against a known terrain. A test first
 * picks a command with a button, an advisor or a card. It then clicks one or two tiles with
 * ClickTile, where the first tile is the source of a move. Last, it checks the node's type or
 * state, the Charges label under the button, and the game state.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class ActionTests : GameTest
{
    public ActionTests()
    {
        StartFirstTurn();
        PaintRow(0, TileType.Prairie, TileType.Water, TileType.CropField);
    }

    /// <summary>
    /// The label is a child named Charges under each action button, and it holds the remaining
    /// count as text.
    /// </summary>
    private static string Charges(string button) => TextAt($"Canvas/ActionButtons/{button}/Charges");

    [Fact]
    public void EachActionButtonActsOnATileAndSpendsItsCharge()
    {
        Click("Canvas/ActionButtons/Reroll tile");
        ClickTile(0, 0);
        // A reroll is only proven to change the type, since the new terrain is random. The label
        // going to "1" here, and staying at "2" in the cancel test, shows that Reroll starts with
        // two charges.
        Assert.NotEqual(TileType.Prairie, Node(0, 0).tileType);
        Assert.Equal("1", Charges("Reroll tile"));

        Click("Canvas/ActionButtons/Move tile");
        ClickTile(1, 0);
        ClickTile(2, 0);
        // Moving swaps the two tiles: (1,0) was Water and becomes CropField, and (2,0) gets the
        // Water. The label then reading "0" means Move had one charge.
        Assert.Equal(TileType.CropField, Node(1, 0).tileType);
        Assert.Equal(TileType.Water, Node(2, 0).tileType);
        Assert.Equal("0", Charges("Move tile"));

        Click("Canvas/ActionButtons/Empower tile");
        ClickTile(1, 0);
        Assert.Equal(TileState.Empowered, Node(1, 0).state);
        Assert.Equal("0", Charges("Empower tile"));

        Click("Canvas/ActionButtons/Empower with curse");
        ClickTile(2, 0);
        Assert.Equal(TileState.Empowered, Node(2, 0).state);
        // The curse lands on a tile the game chooses, so the test only checks that exactly one
        // tile on the map is Cursed.
        Assert.Single(MapManager.Instance.graph.Values, n => n.state == TileState.Cursed);
        Assert.Equal("0", Charges("Empower with curse"));
        // Once Move has no charge left, its button is no longer interactable.
        Assert.False(At("Canvas/ActionButtons/Move tile").GetComponent<UnityEngine.UI.Button>().interactable);
    }

    [Fact]
    public void ACancelledOrPendingCommandSpendsNoCharge()
    {
        Place(HouseInHand(), 0, 0);
        Click("Canvas/ActionButtons/Reroll tile");
        ClickTile(0, 0);
        // With a house on (0,0), the click on that tile is not taken. The command stays pending,
        // ActionReroll remains the state and the tile is still Prairie.
        Assert.Equal(GameState.ActionReroll, GameManager.Instance.gameState);
        Assert.Equal(TileType.Prairie, Node(0, 0).tileType);

        // Button 1 is the right mouse button, and it cancels the pending reroll. The state goes
        // back to Idle, no command is left, and no charge was spent.
        ClickTile(1, 0, 1);
        Assert.Equal(GameState.Idle, GameManager.Instance.gameState);
        Assert.Null(ActionManager.Instance.CurrentCommand);
        Assert.Equal("2", Charges("Reroll tile"));
    }

    [Fact]
    public void TheAdvisorsActOnTheMap()
    {
        Advise("Move earth");
        ClickTile(1, 0);
        ClickTile(2, 0);
        Assert.Equal(TileType.CropField, Node(1, 0).tileType);

        Place(HouseInHand(), 0, 0);
        Advise("Demolish a building");
        ClickTile(0, 0);
        // Settle is run before the check, so the demolition has finished when the building slot is
        // read.
        Player.Settle();
        Assert.Null(Node(0, 0).buildingGameObject);

        Advise("Make a pact");
        ClickTile(0, 0);
        Assert.Equal(TileState.Empowered, Node(0, 0).state);
        Assert.Single(MapManager.Instance.graph.Values, n => n.state == TileState.Cursed);

        int tiles = MapManager.Instance.graph.Count;
        Advise("Chart new territory");
        Assert.StartsWith("Cartography in progress", TextAt("Canvas/AdvisorMessage"));
        EndTurn();
        SkipChoice();
        // Charting does nothing at the first end of turn: with N tiles before, there are still N.
        // After the second turn's choice the map has N + 3 tiles. The token count does not change
        // across the second End turn.
        Assert.Equal(tiles, MapManager.Instance.graph.Count);
        int tokens = AdvisorsManager.Instance.advisorTokens;
        EndTurn();
        Assert.Equal(tokens, AdvisorsManager.Instance.advisorTokens);
        SkipChoice();
        Assert.Equal(tiles + 3, MapManager.Instance.graph.Count);
    }

    [Fact]
    public void TheAdvisorsActOnTheDeckAndTheGold()
    {
        // Closed without a pick, the deletion is cancelled: the deck view then only shows.
        Advise("Destroy a card");
        Click("Canvas/DeckView/Close");
        int owned = Deck.GetAllCards(false, true).Count;
        Click("Canvas/Deck");
        // A card clicked in a deck view opened from the Deck button is only shown, and the number
        // of owned cards stays the same.
        Click(At("Canvas/DeckView/Cards").transform.GetChild(0).gameObject);
        Assert.Equal(owned, Deck.GetAllCards(false, true).Count);
        Click("Canvas/DeckView/Close");

        Advise("Destroy a card");
        Assert.Equal(GameState.ViewDeck, GameManager.Instance.gameState);
        var burnt = At("Canvas/DeckView/Cards").transform.GetChild(0).GetComponent<CardUI>();
        Click(burnt.gameObject);
        Assert.DoesNotContain(burnt.Card, Deck.GetAllCards(false, true));
        Assert.Equal(GameState.Idle, GameManager.Instance.gameState);

        Advise("Beg for coins");
        string answer = TextAt("Canvas/AdvisorMessage");
        // Begging has a random outcome. The test accepts either result by reading the message: 20
        // gold when it ends with "+20G", otherwise 0.
        Assert.Equal(answer.EndsWith("+20G") ? 20 : 0, GameManager.Instance.Gold);

        Advise("Trade");
        Assert.Equal(GameState.MerchantUI, GameManager.Instance.gameState);
        // The merchant opens with five cards in its shop.
        Assert.Equal(5, At("Canvas/Merchant/Shop/ShopCards").transform.childCount);
    }

    [Fact]
    public void WithoutATokenTheAdvisorPanelStaysShut()
    {
        Advise("Beg for coins");
        AdvisorsManager.Instance.SpendAdvisorToken();
        AdvisorsManager.Instance.UpdateAdvisorTokenUI();

        Click("Canvas/AdvisorButton");
        // The panel is searched among all of the canvas's children, because At only finds active
        // objects and the shut panel is inactive.
        Assert.False(At("Canvas").transform.Cast<Transform>().First(t => t.name == "AdvisorPanel").gameObject.activeSelf);
        Assert.Equal("0/3", TextAt("Canvas/AdvisorButton/Tokens"));
    }

    [Fact]
    public void TheActionCardsSwitchTilesAndSendTheNextCardToTheHand()
    {
        var cards = Deck.deckCards.OfType<CardAction>().ToList();
        var switchTiles = Draw(cards.First(c => c.GetName() == "Switch Tiles"));
        Click(switchTiles.gameObject);
        // Playing an action card takes it out of the hand at once. The two tile clicks that follow
        // pick the tiles to switch.
        Assert.DoesNotContain(switchTiles, Deck.handCards);
        ClickTile(1, 0);
        ClickTile(2, 0);
        Assert.Equal(TileType.Water, Node(2, 0).tileType);

        var nextToHand = Draw(cards.First(c => c.GetName() == "Next Card To Hand"));
        Click(nextToHand.gameObject);
        Assert.DoesNotContain(nextToHand, Deck.handCards);
        Assert.StartsWith("The next card", TextAt("Canvas/MainText"));

        var card = ScriptableObject.CreateInstance<CardBuildingResource>();
        card.Init(BuildingDatabase.Instance.buildings[0]);
        Deck.AddToDeck(card);
        Player.Settle();
        // After "Next Card To Hand", a building card added to the deck goes straight into the hand
        // once the frames settle, and it does not stay in deckCards.
        Assert.Contains(Deck.handCards, c => c.Card == card);
        Assert.DoesNotContain(card, Deck.deckCards);
    }
}

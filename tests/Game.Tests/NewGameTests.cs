/*
 * Checks what a new game opens on: the begin-year panel is shown with one entry per owned card,
 * the owned cards hold one House, one to ten resource buildings and two named actions, and
 * starting the first turn hides the panel and deals four cards, including the House, leaving the
 * game idle.
 */
using System.Linq;
using Xunit;

public class NewGameTests : GameTest
{
    [Fact]
    public void TheYearPanelShowsTheDeckThenContinueDrawsFourCardsWithTheHouse()
    {
        var cards = Deck.GetAllCards(false, true);
        Assert.True(BeginYearPanelManager.Instance.panel.activeSelf);
        Assert.Equal(cards.Count, At("Canvas/BeginYear/BeginYearPanel/Cards").transform.childCount);
        Assert.Single(cards.OfType<CardBuildingHouse>());
        Assert.InRange(cards.OfType<CardBuildingResource>().Count(), 1, 10);
        Assert.Equal(new[] { "Switch Tiles", "Next Card To Hand" }, cards.OfType<CardAction>().Select(c => c.GetName()));

        StartFirstTurn();

        Assert.False(BeginYearPanelManager.Instance.panel.activeSelf);
        Assert.Equal(4, Deck.handCards.Count);
        Assert.Contains(Deck.handCards, c => c.Card is CardBuildingHouse);
        // The counter reads cards in hand over the hand limit of seven.
        Assert.Equal("4 / 7", TextAt("Canvas/HandCounter"));
        Assert.Equal(GameState.Idle, GameManager.Instance.gameState);
    }
}

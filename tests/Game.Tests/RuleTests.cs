/*
 * Checks two rules. The starting deck opens with the House and two level-one producers, and its
 * fourth card is a level-two building fed by them whenever the building database offers any such
 * building. The year score combines diversity, efficiency and chain factors, and cursing a tile
 * lowers both the active count and the chain.
 */
using System.Linq;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void TheStartingDeckLeadsWithTwoLevelOneProducersAndALevelTwoTheyFeed()
    {
        var deck = Deck.deckCards.Select(c => c.GetBuildingData()).ToList();
        Assert.Equal("House", deck[0].buildingName);
        Assert.All(deck.Skip(1).Take(2), b => Assert.Equal(1, b.outputResources[0].ResourceLevel));

        var fed = deck.Skip(1).Take(2).SelectMany(b => b.outputResources).ToList();
        bool canFeed = BuildingDatabase.Instance.buildings.Any(b => b.inputResources.Length == 1 && fed.Contains(b.inputResources[0]));
        // Comparing two booleans makes this an equivalence: if no single-input building eats those
        // outputs, the fourth card must not be a fed level-two building.
        Assert.Equal(canFeed, deck[3].outputResources[0].ResourceLevel == 2 && fed.Contains(deck[3].inputResources.Single()));
    }

    [Fact]
    public void TheScoreWeighsDiversityUpToItsCapEfficiencyAndTheChain()
    {
        StartFirstTurn();
        PaintRow(0, TileType.CropField, TileType.Prairie, TileType.Prairie, TileType.Prairie,
            TileType.Grapes, TileType.Prairie, TileType.Forest);
        Place(DrawBuilding("Farm"), 0, 0);
        Place(DrawBuilding("Mill"), 1, 0);
        Place(DrawBuilding("Bakery"), 2, 0);
        Place(HouseInHand(), 3, 0);
        Place(DrawBuilding("Vineyard"), 4, 0);
        Place(DrawBuilding("Winery"), 5, 0);
        Place(DrawBuilding("Lumber Camp"), 6, 0);
        GameManager.Instance.Gold = 100;

        var score = TurnManager.Instance.CalculateScore();
        Assert.Equal(7, score.DiversityCount);
        Assert.Equal(1.25f, score.DiversityFactor, 3);
        // The Vineyard keeps the House it was bound to first, so the Winery stays idle.
        Assert.Equal(6, score.ActiveCount);
        // Evaluation runs left to right on floats, so 0.4f * 6 / 7 stays fractional: 0.8 + 2.4 / 7
        // ≈ 1.143, not 0.8 from integer division.
        Assert.Equal(0.8f + 0.4f * 6 / 7, score.EfficiencyFactor, 3);
        Assert.Equal(2, score.MaxChainLevel);
        // With a chain level of 2, this is 1 + 1 / 3 ≈ 1.333.
        Assert.Equal(1f + 0.5f * 2 / 3, score.ChainFactor, 3);
        Assert.Equal(190, score.YearScore);

        Node(0, 0).state = TileState.Cursed;
        // Consumption is refreshed before scoring again so the cursed Farm tile is taken into
        // account.
        TurnManager.Instance.RefreshAllTilesConsumption();
        score = TurnManager.Instance.CalculateScore();
        // Cursing the Farm tile drops three buildings out of activity and leaves no chain at all.
        Assert.Equal(3, score.ActiveCount);
        Assert.Equal(0.8f + 0.4f * 3 / 7, score.EfficiencyFactor, 3);
        Assert.Equal(0, score.MaxChainLevel);
        Assert.Equal(1f, score.ChainFactor, 3);
    }
}

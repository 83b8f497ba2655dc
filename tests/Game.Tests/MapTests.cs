using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    public MapTests()
    {
        StartFirstTurn();
    }

    /// <summary>A Farm on CropField, a Mill beside it and a House beside the Mill, on line 0.</summary>
    private static void BuildFlourChain()
    {
        // The farm needs CropField and the mill and house go on Prairie, which the placement test
        // shows the farm would refuse.
        PaintRow(0, TileType.CropField, TileType.Prairie, TileType.Prairie);
        Place(DrawBuilding("Farm"), 0, 0);
        Place(DrawBuilding("Mill"), 1, 0);
        Place(HouseInHand(), 2, 0);
    }

    [Fact]
    public void ABuildingCardGoesOntoAFittingTileAndToTheDiscardPileElseStaysInHand()
    {
        PaintRow(0, TileType.Prairie);
        var farm = DrawBuilding("Farm");

        // A Farm on Prairie is refused: the card stays in the hand and no building appears.
        Place(farm, 0, 0);
        Assert.Contains(farm, Deck.handCards);
        Assert.Null(Node(0, 0).buildingGameObject);

        PaintRow(0, TileType.CropField);
        // After the tile is repainted to CropField, the same card in the hand can be placed. It
        // then leaves the hand for the discard pile, and the building object takes the name
        // "Farm".
        Place(farm, 0, 0);
        Assert.DoesNotContain(farm, Deck.handCards);
        Assert.Contains(farm.Card, Deck.discardedCards);
        Assert.Equal("Farm", Node(0, 0).buildingGameObject.name);
    }

    [Fact]
    public void EndTurnPaysTheFlourThatAFarmAndAMillSendToAHouse()
    {
        BuildFlourChain();
        Assert.Equal("Earns 20 G", Label(2, 0));
        // A Farm card is left selected as End turn is clicked, and the payout is still the 20 gold
        // shown on the label.
        Click(DrawBuilding("Farm").gameObject);

        EndTurn();

        Assert.Equal(20, GameManager.Instance.Gold);
        Assert.Equal("20 G", TextAt("Canvas/GoldUI/GoldBar/GoldText"));

        // While the choice panel waits, it covers End turn and the map.
        PaintRow(1, TileType.CropField);
        EndTurn();
        ClickTile(0, 1);
        Assert.Equal(20, GameManager.Instance.Gold);
        // The turn count still reads 0, so the second End turn click, covered by the panel, was
        // not taken.
        Assert.Equal(0, TurnManager.Instance.currentNumberTurn);
        Assert.Null(Node(0, 1).buildingGameObject);
    }

    [Fact]
    public void AClickOnAProducerCyclesItsConsumer()
    {
        PaintRow(0, TileType.Prairie, TileType.CropField, TileType.Prairie);
        Place(DrawBuilding("Mill"), 0, 0);
        Place(DrawBuilding("Farm"), 1, 0);
        Place(HouseInHand(), 2, 0);
        var farm = Node(1, 0).buildingGameObject.GetComponent<ResourceBuilding>();
        var first = farm.boundConsumer;

        // The mill at x = 0 and the house at x = 2 both sit beside the farm. Each click moves the
        // farm to the next consumer, and two clicks bring back the first one.
        ClickTile(1, 0);
        Assert.NotEqual(first, farm.boundConsumer);
        Assert.Equal($"Wheat -> {farm.boundConsumer.buildingData.buildingName}", Label(1, 0));

        ClickTile(1, 0);
        Assert.Equal(first, farm.boundConsumer);
    }

    [Fact]
    public void PlacementNeedsAFreeTileOfItsTerrainAndItsNeighbour()
    {
        PaintRow(0, TileType.Prairie, TileType.Prairie, TileType.Water);
        PaintRow(1, TileType.Mountain, TileType.Mountain, TileType.Mountain);
        PaintRow(-1, TileType.Forest, TileType.Forest, TileType.Forest);
        var fishery = BuildingDatabase.Instance.buildings.First(b => b.buildingName == "Fishery");

        // Only (1,0) is a free Prairie beside the Water at (2,0). The Prairie at (0,0) is not
        // beside it, and the Water tile itself is refused.
        Assert.False(MapManager.Instance.CanPlaceHere(fishery, Node(0, 0)));
        Assert.True(MapManager.Instance.CanPlaceHere(fishery, Node(1, 0)));
        Assert.False(MapManager.Instance.CanPlaceHere(fishery, Node(2, 0)));

        Place(HouseInHand(), 1, 0);
        // Once the house stands on (1,0), the Fishery can no longer go there.
        Assert.False(MapManager.Instance.CanPlaceHere(fishery, Node(1, 0)));
    }

    [Fact]
    public void CursedTilesNeverProduceAndEmpoweredOnesDoubleTheGold()
    {
        BuildFlourChain();

        Node(1, 0).state = TileState.Empowered;
        TurnManager.Instance.RefreshAllTilesConsumption();
        // An Empowered mill doubles the flour the house earns from, from 20 to 40 G. An Empowered
        // house then doubles it again, to 80 G.
        Assert.Equal("Earns 40 G", Label(2, 0));

        Node(2, 0).state = TileState.Empowered;
        TurnManager.Instance.RefreshAllTilesConsumption();
        Assert.Equal("Earns 80 G", Label(2, 0));

        Node(0, 0).state = TileState.Cursed;
        TurnManager.Instance.RefreshAllTilesConsumption();
        Assert.Equal("Idle", Label(0, 0));
        Assert.Equal("Idle", Label(1, 0));
        // With the farm Cursed, the farm and the mill both go Idle, and the house earns 0. End
        // turn then pays nothing.
        Assert.Equal("Earns 0 G", Label(2, 0));
        EndTurn();
        Assert.Equal(0, GameManager.Instance.Gold);
    }

    [Fact]
    public void ASnapshotOfTheMapBringsBackItsTilesStatesAndBuildings()
    {
        PaintRow(0, TileType.CropField, TileType.Prairie);
        Place(DrawBuilding("Farm"), 0, 0);
        Node(1, 0).state = TileState.Cursed;
        var snapshot = MapSnapshotUtility.CaptureCurrentMap();

        PaintRow(0, TileType.Water, TileType.Water);
        Node(1, 0).state = TileState.Idle;
        Object.Destroy(Node(0, 0).buildingGameObject);
        // Object.Destroy is deferred in Unity, so Settle runs the frames before the snapshot is
        // applied and the farm is gone by then.
        Player.Settle();

        MapSnapshotUtility.ApplyMapSnapshot(snapshot);

        Assert.Equal(TileType.CropField, Node(0, 0).tileType);
        Assert.Equal(TileState.Cursed, Node(1, 0).state);
        Assert.Equal("Farm", Node(0, 0).buildingGameObject.name);
        // The restored farm has no mill or house beside it, so its wheat shows as unused.
        Assert.Equal("Wheat (unused)", Label(0, 0));
    }
}

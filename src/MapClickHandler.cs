/*
 * Each frame, a right click clears the card selection, and a left click outside the UI is
 * converted from screen position to tilemap cell. If that cell has a node, the node gets the
 * selected card while the game is Idle, or is handed to the current tile command, which then runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns left clicks on the map into building placements or tile commands; a right click clears
/// the selection.
/// </summary>
public class MapClickHandler : MonoBehaviour
{
    public static MapClickHandler Instance { get; private set; }

    public CardUI cardSelected;

    /// <summary>
    /// Keeps the first instance as Instance and destroys the game object of any later one.
    /// </summary>
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    void Update()
    {
        // This does not exclude the left click: if both buttons go down in one frame, the
        // selection is cleared first, so an Idle left click places nothing.
        if (Input.GetMouseButtonDown(1))
        {
            RightClickBeahavior();
        }

        // Clicks on the UI never reach the map.
        if (!Input.GetMouseButtonDown(0) || EventSystem.current.IsPointerOverGameObject())
            return;

        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3Int cell = MapManager.Instance.tilemap.WorldToCell(worldPosition);
        // Cells with no node in the graph are ignored.
        if (!MapManager.Instance.graph.TryGetValue(cell, out TileNode node))
            return;

        switch (GameManager.Instance.gameState)
        {
            case GameState.Idle:
                if (cardSelected) PlaceSelectedCard(node);
                break;
            case GameState.ActionMoveTile:
            case GameState.ActionDeleteBuilding:
            case GameState.ActionEmpower:
            case GameState.ActionReroll:
                // Only a TileCommand receives the node; any other current command leaves the click
                // unused.
                if (ActionManager.Instance.GetCurrentCommand() is TileCommand command)
                {
                    command.tileNode = node;
                    ActionManager.Instance.ExecuteCurrentCommand();
                }
                break;
        }
    }

    /// <summary>
    /// A card that does not fit the tile shakes and stays in hand.
    /// </summary>
    private void PlaceSelectedCard(TileNode node)
    {
        BuildingData buildingData = cardSelected.Card.GetBuildingData();
        if (!MapManager.Instance.CanPlaceHere(buildingData, node))
        {
            AnimationUtils.Shake(cardSelected.gameObject);
            return;
        }

        BuildingBase building = BuildingBase.Spawn(node.cellPosition, buildingData, node);
        TurnManager.Instance.RegisterBuiltThisYear(building);
        DeckManager.Instance.DiscardCardFromHand(cardSelected);
        TurnManager.Instance.RefreshAllTilesConsumption();
        RightClickBeahavior();
    }

    public void RightClickBeahavior()
    {
        cardSelected = null;
        DeckManager.Instance.SelectBuildingToBuild(null);
    }
}

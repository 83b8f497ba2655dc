/*
 * Draws the year's calendar from TurnManager's year, turn list and current turn index. Each call
 * to Generate removes the old cells and makes one new cell per turn, coloured by the turn's type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The year's row of turns, one coloured cell each, with the current turn marked.
/// </summary>
public class CalendarUI : MonoBehaviour
{
    public static CalendarUI Instance { get; private set; }

    [SerializeField] private TextMeshProUGUI yearText;
    [SerializeField] private Transform cellContainer;
    [SerializeField] private GameObject cellPrefab;

    void Awake()
    {
        // A second CalendarUI destroys its own object, and the first one stays as Instance.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    public void Generate()
    {
        yearText.text = $"Year {TurnManager.Instance.year}";

        foreach (Transform child in cellContainer)
            Destroy(child.gameObject);

        var turns = TurnManager.Instance.turns;
        for (int i = 0; i < turns.Count; i++)
        {
            GameObject cell = Instantiate(cellPrefab, cellContainer);
            cell.GetComponent<Image>().color = GetTurnColor(turns[i]);

            // Only taxes turns lose their number. With MainScene's five resource turns then Taxes,
            // and currentNumberTurn 2, the cells read Turn 1, Turn 2, > Turn 3, Turn 4, Turn 5,
            // Taxes.
            string turnName = turns[i] == TurnType.Taxes ? "Taxes" : $"Turn {i + 1}";
            cell.GetComponentInChildren<TextMeshProUGUI>().text =
                i == TurnManager.Instance.currentNumberTurn ? $"> {turnName}" : turnName;
        }
    }

    private static Color GetTurnColor(TurnType turnType)
    {
        switch (turnType)
        {
            case TurnType.Taxes:
                return Constants.COLOR_TAXES;
            case TurnType.HouseBuilding:
                return Constants.COLOR_HOUSE_BUILDING;
            case TurnType.Action:
                return Constants.COLOR_ACTION;
            // Resource building turns, and any type not listed above, take this colour.
            default:
                return Constants.COLOR_RESOURCE_BUILDING;
        }
    }
}

/*
 * Shows one building choice. Generate must run first, since it stores buildingData and fills the
 * title and chain viewer. SelectBuilding wraps that data in a new CardBuildingResource, adds it to
 * the deck, and moves the game to DrawCardFromDeck.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChooseANewBuildingPanel : MonoBehaviour
{
    public BuildingData buildingData;
    public CardBase card;
    public GameObject buildingTitleReference;
    public GameObject buildingDescriptionReference;
    public GameObject SimpleChainViewer;

    public void Generate(BuildingData buildingDataToChoose)
    {
        MapClickHandler.Instance.RightClickBeahavior();
        Debug.Log("Generate");
        Debug.Log(buildingDataToChoose);
        buildingData = buildingDataToChoose;
        buildingTitleReference.GetComponent<TextMeshProUGUI>().text = buildingData.buildingName;
        SimpleChainViewer.GetComponent<SimpleChainViewer>().SetUp(buildingData);
    }

    public void SelectBuilding()
    {
        Debug.Log(buildingData);
        // A fresh runtime card instance is created for each selection.
        CardBuildingResource card = ScriptableObject.CreateInstance<CardBuildingResource>();
        card.Init(buildingData);
        DeckManager.Instance.AddToDeck(card);
        GameManager.Instance.ChangeState(GameState.DrawCardFromDeck);
    }
    
}

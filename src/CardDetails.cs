/*
 * Fills the card detail panel for the selected card, through a single live instance exposed as
 * Instance. Generate first hides the info container, the chain viewer and the main building/action
 * node. Then the type test that matches the card sets the title, the panel colors and the
 * description. Resource building cards pass their BuildingData to the chain viewer, while house
 * and action cards show their icon in the main node. A card of none of these types leaves the
 * panel hidden, and Close hides only the container.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardDetails : MonoBehaviour
{
    public static CardDetails Instance { get; private set; }

    /// <summary>
    /// Assigned only for resource building cards, so after a house or action card it still holds
    /// the last resource card's data.
    /// </summary>
    public BuildingData buildingData;
    public CardBase Card;
    public GameObject CardTitleReference;
    public GameObject CardTitleBgReference;
    public GameObject CardDescriptionReference;

    public GameObject SimpleChainViewer;

    public GameObject CardInfoContainer;
    public GameObject mainNodeBuildingOrAction;
    public GameObject mainNodeBuildingOrActionImage;
    public GameObject Description;

    void Awake()
    {
        // A second instance destroys its own GameObject, so the first one stays registered.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// The parameter hides the Card field, and every component is fetched with GetComponent on each
    /// call.
    /// </summary>
    public void Generate(CardBase Card)
    {
        CardInfoContainer.SetActive(false);
        SimpleChainViewer.GetComponent<SimpleChainViewer>().Hide();
        mainNodeBuildingOrAction.SetActive(false);

        // Resource card selected
        if (Card is CardBuildingResource cardBuildingResource)
        {
            CardInfoContainer.SetActive(true);

            this.buildingData = cardBuildingResource.buildingData;
            CardTitleReference.GetComponent<TextMeshProUGUI>().text = buildingData.buildingName;

            // Update
            SimpleChainViewer.GetComponent<SimpleChainViewer>().SetUp(buildingData);

            // The container and the title background take the same color, which marks the card's
            // category.
            CardInfoContainer.GetComponent<Image>().color = Constants.COLOR_RESOURCE_BUILDING;
            CardTitleBgReference.GetComponent<Image>().color = Constants.COLOR_RESOURCE_BUILDING;
            Description.GetComponent<TextMeshProUGUI>().text = cardBuildingResource.GetDescription();
        }

        if (Card is CardBuildingHouse houseBuildingCard)
        {
            CardInfoContainer.SetActive(true);

            CardTitleReference.GetComponent<TextMeshProUGUI>().text = houseBuildingCard.GetName();
            CardInfoContainer.GetComponent<Image>().color = Constants.COLOR_HOUSE_BUILDING;
            CardTitleBgReference.GetComponent<Image>().color = Constants.COLOR_HOUSE_BUILDING;

            mainNodeBuildingOrActionImage.GetComponent<Image>().sprite = houseBuildingCard.GetIcon();
            mainNodeBuildingOrAction.SetActive(true);
            Description.GetComponent<TextMeshProUGUI>().text = houseBuildingCard.GetDescription();
        }

        if (Card is CardAction actionCard)
        {
            CardInfoContainer.SetActive(true);

            CardTitleReference.GetComponent<TextMeshProUGUI>().text = actionCard.GetName();
            CardInfoContainer.GetComponent<Image>().color = Constants.COLOR_ACTION;
            CardTitleBgReference.GetComponent<Image>().color = Constants.COLOR_ACTION;

            mainNodeBuildingOrActionImage.GetComponent<Image>().sprite = actionCard.GetIcon();
            mainNodeBuildingOrAction.SetActive(true);
            Description.GetComponent<TextMeshProUGUI>().text = actionCard.GetDescription();
        }



    }

    public void Close()
    {
        CardInfoContainer.SetActive(false);
    }

}

/*
 * Card for a resource building, filled by Init with a BuildingData. Its getters return that data's
 * name, icon, description and the data itself, and OnEnable marks it as a BuildingResource card.
 */
using UnityEngine;

public class CardBuildingResource : CardBase
{
    public BuildingData buildingData;

    public void Init(BuildingData _buildingData)
    {
        buildingData = _buildingData;
    }

    private void OnEnable()
    {
        cardType = CardType.BuildingResource;
    }

    #region Getters
    public override Color GetBackgroundColor()
    {
        // Same RGB as Constants.COLOR_RESOURCE_BUILDING, since 227/255 is about 0.89, but written
        // out inline.
        return new Color(0.89f, 0.89f, 0.89f, 1f);
    }

    public override string GetName()
    {
        return buildingData.buildingName;
    }

    public override Sprite GetIcon()
    {
        return buildingData.buildingIcon;
    }

    public override BuildingData GetBuildingData()
    {
        return buildingData;
    }

    public override string GetDescription()
    {
        return buildingData.description;
    }
    #endregion
}

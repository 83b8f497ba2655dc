/*
 * Card for the house building that stores no data of its own. Its name, icon, description and
 * BuildingData are read from BuildingDatabase's house entry on each call, so
 * BuildingDatabase.Instance must exist by then.
 */
using UnityEngine;

public class CardBuildingHouse : CardBase
{
    private void OnEnable()
    {
        cardType = CardType.BuildingHouse;
    }

    #region Getters
    public override Color GetBackgroundColor()
    {
        return Constants.COLOR_HOUSE_BUILDING;
    }

    public override string GetName()
    {
        return BuildingDatabase.Instance.house.buildingName;
    }

    public override Sprite GetIcon()
    {
        return BuildingDatabase.Instance.house.buildingIcon;
    }

    public override BuildingData GetBuildingData()
    {
        return BuildingDatabase.Instance.house;
    }

    public override string GetDescription()
    {
        return BuildingDatabase.Instance.house.description;
    }
    #endregion
}

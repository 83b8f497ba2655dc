/*
 * Card whose name, icon and description come from the ActionData passed to Init, drawn on the
 * action background color. OnEnable marks it as an Action card, and Init must run before the
 * getters are used.
 */
using UnityEngine;

public class CardAction : CardBase
{
    public ActionData actionData;

    public void Init(ActionData _actionData)
    {
        actionData = _actionData;
    }

    private void OnEnable()
    {
        cardType = CardType.Action;
    }

    #region Getters
    public override Color GetBackgroundColor()
    {
        return Constants.COLOR_ACTION;
    }

    public override string GetName()
    {
        return actionData.actionName;
    }

    public override Sprite GetIcon()
    {
        return actionData.actionIcon;
    }

    public override string GetDescription()
    {
        return actionData.actionDescription;
    }
    #endregion
}

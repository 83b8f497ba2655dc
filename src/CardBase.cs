/*
 * Abstract ScriptableObject card that exposes its type, its UI state and its display data.
 * Subclasses supply color, name, icon and description, and GetBuildingData returns null unless a
 * subclass overrides it.
 */
using UnityEngine;

public abstract class CardBase : ScriptableObject
{
    public enum CardState
    {
        toDiscard,
        idle,
        idle_ChooseAnewCard,
        selected_ChooseAnewCard
    }

    public enum CardType
    {
        Action,
        BuildingResource,
        BuildingHouse
    }

    public CardType cardType;
    public CardState cardState = CardState.idle;

    public abstract Color GetBackgroundColor();
    public abstract string GetName();
    public abstract Sprite GetIcon();
    public abstract string GetDescription();
    public virtual BuildingData GetBuildingData() => null;
}

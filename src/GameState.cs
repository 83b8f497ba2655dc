/*
 * Enumerates game states: card and deck steps, tile actions, then menu, end-game and UI screens.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public enum GameState
{
    Idle,
    AddACardToDeck,
    DrawCardFromDeck,
    DiscardCardFromHands,
    ViewDeck,
    ActionMoveTile,
    ActionDeleteBuilding,
    ActionNextCardAddToDeckIsAddToHand,
    ActionEmpower,
    ActionReroll,

    ViewMenu,
    EndGame,
    MerchantUI,
    EndTurnUI,
    EndYearUI,
    BeginYearUI,
}

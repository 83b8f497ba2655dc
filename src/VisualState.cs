/*
 * Lists three display states: face up, face down, or face down but selectable.
 */
using UnityEngine;

public enum VisualState
{
    FaceUp,
    FaceDown,
    FaceDownSelectable
}

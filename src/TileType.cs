/*
 * Defines tile kinds as bit flags, so one value can combine several kinds.
 */
using System;
using UnityEngine;
using UnityEngine.Tilemaps;
[Flags]
public enum TileType
{
    None        = 0,
    Prairie     = 1 << 0,
    Water       = 1 << 1,
    CropField   = 1 << 2,
    Grapes      = 1 << 3,
    Mountain    = 1 << 4,
    Forest      = 1 << 5,
    SugarCane   = 1 << 6,
    /// <summary>
    /// All sets every bit, so it contains every kind listed above.
    /// </summary>
    All         = ~0
}

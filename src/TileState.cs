/*
 * Lists the three states a tile can hold: idle, empowered or cursed.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public enum TileState
{
    Idle,
    Empowered,
    Cursed,
}

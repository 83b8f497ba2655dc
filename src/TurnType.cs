/*
 * Lists the four turn kinds: resource building, house building, action and taxes.
 */
using System;
using UnityEngine;
public enum TurnType
{
    ResourceBuilding,
    HouseBuilding,
    Action,
    Taxes,
}

/*
 * Declares six map identifiers, Map1 to Map6, and two player kinds, Player and Rival.
 */
using UnityEngine;

public enum MapType
{
    Map1,
    Map2,
    Map3,
    Map4,
    Map5,
    Map6
}
public enum PlayerType
{
    Player,
    Rival
}

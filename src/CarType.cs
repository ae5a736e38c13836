/*
 * Enumerates three vehicle categories, Offroad, Truck and MonsterTruck, numbered from zero.
 */
using UnityEngine;

public enum CarType
{
    Offroad,
    Truck,
    MonsterTruck
}

/*
 * Enumerates four car property kinds, Engine, Brakes, Tires and Clearence, valued 0 to 3.
 */
using UnityEngine;
public enum CarPropertyType
{
    Engine,
    Brakes,
    Tires,
    Clearence
}

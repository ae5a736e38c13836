/*
 * Four time units from Seconds to Days, valued 0 through 3 in order.
 */
using UnityEngine;
public enum EnumTimeType
{
    Seconds,
    Minutes,
    Hours,
    Days
}

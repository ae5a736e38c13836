/*
 * Water quality levels from Low 0 to High 2, so comparing the values orders them by quality.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public enum WaterQuality
    {
        High = 2,
        Medium = 1,
        Low = 0,
    }
}

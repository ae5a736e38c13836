using System;

namespace VALRABEX.Plugins.RewardSpin
{
    /// <summary>
    /// One wheel segment: count is the discount percent (0 loses), chance its weight.
    /// </summary>
    [Serializable]
    public class RewardItem
    {
        public int count;
        public int chance;
    }
}

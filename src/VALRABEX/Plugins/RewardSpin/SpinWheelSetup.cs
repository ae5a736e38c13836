/*
 * Asset that holds the wheel's reward slots, spin speed and duration bounds, and a flag that turns
 * on chance-weighted picks.
 */
using UnityEngine;
using System;

namespace VALRABEX.Plugins.RewardSpin
{
    public class SpinWheelSetup : ScriptableObject
    {
        [Header("Награды")]
        public RewardItem[] rewardsList;

        [Header("Скорость вращения")]
        public int speed;

        [Header("Границы продолжительности вращения")]
        public int spinDurationMin;
        public int spinDurationMax;

        [Header("Использовать ли шансы")]
        public bool useChances = true;

        public int GetReward(int id)
        {
            // Out-of-range ids are clamped to the first or last slot.
            return rewardsList[Mathf.Clamp(id, 0, rewardsList.Length - 1)].count;
        }

        public int GetRandItem()
        {
            if (useChances)
            {
                // Weighted pick: with chances 50, 30 and 20, rand falls in 0 to 99, and a value of
                // 60 lands in [50, 80), which returns slot 1.
                int rand = UnityEngine.Random.Range(0, GetTotalChanceSum());
                int chancer = 0;

                for (int i = 0; i < rewardsList.Length; i++)
                {
                    if (chancer <= rand && rand < chancer + rewardsList[i].chance)
                    {
                        return i;
                    }
                    chancer += rewardsList[i].chance;
                }
            }
            else return UnityEngine.Random.Range(0, rewardsList.Length);

            // Reached only when no slot matches, for example when every chance is zero and rand is
            // 0.
            return 0;
        }

        int GetTotalChanceSum()
        {
            int sum = 0;
            for (int i = 0; i < rewardsList.Length; i++)
            {
                sum += rewardsList[i].chance;
            }
            return sum;
        }
    }
}

using UnityEngine;

namespace VALRABEX.Plugins.RewardSpin
{
    /// <summary>
    /// Holds the wheel setup and the item the last spin landed on, and keeps the wheel's buttons
    /// in line with rewarded ad availability.
    /// </summary>
    public class RewardSpinScript : MonoBehaviour
    {
        private static RewardSpinScript _instance;

        public static RewardSpinScript instance
        {
            get
            {
                if (!_instance)
                    _instance = FindObjectOfType<RewardSpinScript>();
                return _instance;
            }
        }

        public RewardSpinUIHandler rewardSpinUIHandler;

        public SpinWheelSetup spinWheelSetup;

        public int itemNumber;

        public int rewardCount => spinWheelSetup.GetReward(itemNumber);

        public bool AdsAvailable => GMHZ_Show.IncentivizedAvailable;

        private void Start()
        {
            rewardSpinUIHandler.Init();
        }

        /// <summary>
        /// The wheel button shows and the spin button is clickable only while an ad is available.
        /// </summary>
        public void StartCheckAds()
        {
            if (rewardSpinUIHandler.spinWheelBtn)
            {
                rewardSpinUIHandler.spinWheelBtn.gameObject.SetActive(AdsAvailable);
            }
            if (rewardSpinUIHandler.spinBtn)
            {
                rewardSpinUIHandler.spinBtn.interactable = AdsAvailable;
            }
        }
    }
}

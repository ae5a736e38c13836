/*
 * Asset holding upgrade pricing and value settings for each car property type, created from the
 * Data/UpgradeData menu.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradeData",menuName = "Data/UpgradeData")]
public class UpgradeData : ScriptableObject
{
    public UpgradeSettings[] upgradeSettings;


    /// <summary>
    /// One entry groups a starting price, a price step, a maximum number of steps, a value step and
    /// a multiplier for the property type named in upgradeType.
    /// </summary>
    [Serializable]
    public class UpgradeSettings
    {
        /// <summary>
        /// Picks which car property this entry applies to. Nothing here stops two entries from
        /// naming the same type.
        /// </summary>
        public CarPropertyType upgradeType;
        [SerializeField] private int _upgradeStartPrice;
        [SerializeField] private int _upgradePriceStep;
        [SerializeField] private int _upgradeMaxSteps;
        [SerializeField] private float _nextValueStep;

        /// <summary>
        /// Space only adds a gap in the inspector before the multiplier field.
        /// </summary>
        [Space] 
        [SerializeField] private float _multiplier;

        public int UpgradeStartPrice
        {
            get => _upgradeStartPrice;
            set => _upgradeStartPrice = value;
        }

        public int UpgradePriceStep
        {
            get => _upgradePriceStep;
            set => _upgradePriceStep = value;
        }

        public int UpgradeMaxSteps
        {
            get => _upgradeMaxSteps;
            set => _upgradeMaxSteps = value;
        }

        public float NextValueStep
        {
            get => _nextValueStep;
            set => _nextValueStep = value;
        }
        public float Multiplier
        {
            get => _multiplier;
            set => _multiplier = value;
        }
    }
}

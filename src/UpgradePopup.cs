/*
 * Acts as a popup that upgrades one property of the car the garage passes in through Init. It
 * finds the upgrade settings for its property type, shows stage n of the maximum with knob images,
 * and charges (progress + 1) × UpgradePriceStep gold for each step. An upgrade saves the data and
 * refreshes the gold labels and the garage's stat bars. UpdateInfo reads _curCar, so Init must
 * have run before the popup is started or enabled.
 */
using System.Linq;
using GM.Localization;
using UnityEngine;
using UnityEngine.UI;

public class UpgradePopup : MonoBehaviour
{
    [SerializeField]
    CarPropertyType _propertyType;
    [SerializeField]
    Text _progressText;
    [SerializeField]
    GameObject _progressKnobsContainer;
    [SerializeField]
    Button _upgradeButton;
    [SerializeField]
    Text _upgradePrice;

    /// <summary>
    /// Set by Init; every read and write goes through its carProperties entry for _propertyType.
    /// </summary>
    CarProps _curCar;
    UpgradeData.UpgradeSettings _curUpgrade;

    public CarPropertyType PropertyType { get => _propertyType; set => _propertyType = value; }

    private void Start()
    {
        _upgradeButton.onClick.AddListener(() => { Upgrade(); });

        _curUpgrade = DataContainer.instance.playerData.upgradeData.upgradeSettings.First(x => x.upgradeType == PropertyType);
        UpdateInfo();
    }

    private void OnEnable()
    {
        _curUpgrade = DataContainer.instance.playerData.upgradeData.upgradeSettings.First(x => x.upgradeType == PropertyType);
        UpdateInfo();
    }

    public void Init(CarProps car)
    {
        _curCar = car;
        
    }

    void Upgrade()
    {
        // Example: progress 2 with UpgradePriceStep 100 costs (2+1)*100 = 300, and with less gold
        // nothing happens.
        if (DataContainer.instance.playerData.Gold < (_curCar.carProperties.First(x => x.propertyType == PropertyType).UpgradeProgress + 1) * _curUpgrade.UpgradePriceStep)
            return;

        DataContainer.instance.playerData.Gold -= ((_curCar.carProperties.First(x => x.propertyType == PropertyType).UpgradeProgress + 1) * _curUpgrade.UpgradePriceStep);
        // Progress rises only after payment, so the price charged used the old level.
        _curCar.carProperties.First(x => x.propertyType == PropertyType).UpgradeProgress++;
        
        UpdateInfo();
        MenuManager.Instance.UpdateGoldLabels();

        // Saves after both the gold and the progress have changed.
        DataContainer.instance.SaveData.Save();
        MenuManager.Instance.UpgradeSnd.Play();
    }

    void UpdateInfo()
    {
        int currentProgress = _curCar.carProperties.First(x => x.propertyType == PropertyType).UpgradeProgress;
        _progressText.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("Stage") + " " + currentProgress + "/" + _curUpgrade.UpgradeMaxSteps;
        _upgradePrice.text = ((currentProgress + 1) * _curUpgrade.UpgradePriceStep).ToString();
        // The upgrade button hides once progress reaches UpgradeMaxSteps.
        _upgradeButton.gameObject.SetActive(_curCar.carProperties.First(x => x.propertyType == PropertyType).UpgradeProgress < _curUpgrade.UpgradeMaxSteps);
        // Clears all knobs and then lights the first currentProgress of them. Each knob's first
        // child holds the Image, and the container needs at least currentProgress children.
        for(int i = 0; i < _progressKnobsContainer.transform.childCount; i++)
        {
            _progressKnobsContainer.transform.GetChild(i).GetChild(0).gameObject.GetComponent<Image>().enabled = false;
        }
        for(int i = 0; i < currentProgress; i++)
        {
            _progressKnobsContainer.transform.GetChild(i).GetChild(0).gameObject.GetComponent<Image>().enabled = true;
        }
        // Also refreshes the garage's stat bars for the new level; the cast requires garageScreen
        // to be a GarageScreen.
        MenuManager.Instance.UpdateGoldLabels();
        (MenuManager.Instance.garageScreen as GarageScreen).UpdateIndicators(_curCar);
    }

}

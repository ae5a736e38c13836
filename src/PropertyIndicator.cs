/*
 * Shows one car stat as a fill bar and a number. The value is the property's base value plus its
 * upgrade level times the step from the global upgrade settings. Awake fixes MaxValue per property
 * type, and that sets the bar's scale.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PropertyIndicator : MonoBehaviour
{
    [SerializeField]
    CarPropertyType _propertyType;
    [SerializeField]
    Image _indicator;
    [SerializeField]
    Text _propertyValueLabel;

    float _value;
    float _maxValue;

    public CarPropertyType PropertyType { get => _propertyType; set => _propertyType = value; }
    /// <summary>
    /// Setting Value updates both the bar and the label. For example, an Engine value of 280
    /// against the maximum of 560 fills the bar to 0.5.
    /// </summary>
    public float Value
    {
        get => _value;
        set
        {
            _value = value;
            _indicator.fillAmount = value / MaxValue;
            _propertyValueLabel.text = value.ToString();
        }   
    }
    public float MaxValue { get => _maxValue; set => _maxValue = value; }

    /// <summary>
    /// Sets the bar scale for each property type; a type not listed keeps MaxValue at 0.
    /// </summary>
    private void Awake()
    {
        switch (PropertyType)
        {
            case CarPropertyType.Engine:
                MaxValue = 560;
                break;
            case CarPropertyType.Brakes:
                MaxValue = 410;
                break;
            case CarPropertyType.Tires:
                MaxValue = 405;
                break;
            case CarPropertyType.Clearence:
                MaxValue = 95;
                break;
        }
    }

    /// <summary>
    /// Example: base 200, UpgradeProgress 3 and NextValueStep 20 give a Value of 260.
    /// </summary>
    public void UpdateIndicator(CarProps car)
    {
        Value = car.carProperties.First(x => x.propertyType == PropertyType).BaseValue + GetUpgradeValue(car);
    }

    float GetUpgradeValue(CarProps car)
    {
        return GetUpgradeLevel(car) * GetUpgradeStep(PropertyType);
    }

    int GetUpgradeLevel(CarProps car)
    {
        return car.carProperties.First(x => x.propertyType == PropertyType).UpgradeProgress;
    }

    /// <summary>
    /// The step comes from the global upgrade settings, so it is the same for every car.
    /// </summary>
    float GetUpgradeStep(CarPropertyType upgradeType)
    {
        return DataContainer.instance.playerData.upgradeData.upgradeSettings.First(x => x.upgradeType == upgradeType).NextValueStep;
    }
}

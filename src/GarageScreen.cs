/*
 * Drives the garage screen, where the player pages through the car models of the current category,
 * sees each car's stats, buys locked cars and opens upgrade popups for single properties. The
 * index _currentCar is shared by paging, buying and SetCurrentCar. SetCurrentCar looks up the
 * matching CarProps in the saved player data, makes it the current car when it is unlocked, and
 * passes it to every indicator and upgrade popup. OnEnable resets the view to the first car each
 * time the screen is shown, and OnDisable clears any discount granted by the reward spin. A
 * purchase deducts gold with the discount applied, then refreshes the gold labels and saves.
 */
using System.Linq;
using GM.Localization;
using VALRABEX.Plugins.RewardSpin;
using UnityEngine;
using UnityEngine.UI;

public class GarageScreen : MenuScreen
{
    [Header("Машины")]
    public GameObject[] monstertrucksCars;
    [Header("Индикаторы характеристик")]
    [SerializeField]
    PropertyIndicator[] _indicators;
    [Header("Кнопки перелистывания")]
    [SerializeField]
    Button _leftButton;
    [SerializeField]
    Button _rightButton;
    [Header("Кнопки покупки-апгрейда-игры")]
    [SerializeField]
    Button _buyButton;
    [SerializeField]
    Button _upgradeButton;
    [Header("Цена")]
    [SerializeField]
    Text _carPrice;
    bool _discountIsActive = false;
    [SerializeField]
    Text _discount;
    /// <summary>
    /// Percent off granted through the reward spin event, and 0 (full price) after OnDisable.
    /// </summary>
    int _discountValue = 0;
    [Header("Апгрейды")]
    [SerializeField]
    GameObject _upgradesBlock;
    [SerializeField]
    Button[] _upgradeButtons;
    [SerializeField]
    UpgradePopup[] _upgradePopups;
    /// <summary>
    /// The arrow buttons' interactable states keep this within 0 to Length-1 of the current
    /// container.
    /// </summary>
    int _currentCar;
    /// <summary>
    /// Chosen in OnEnable from the saved car category.
    /// </summary>
    GameObject[] _currentCarContainer;
    [Space]
    [SerializeField]
    GameObject _lock;

    public Text CarPrice { get => _carPrice; }
    public bool DiscountIsActive { get => _discountIsActive; set => _discountIsActive = value; }

    /// <summary>
    /// The upgrade buttons are bound by position as Engine, Brakes, Tires and Clearence, so
    /// _upgradeButtons needs at least four entries in that order.
    /// </summary>
    internal override void Start()
    {
        base.Start();
        _leftButton.onClick.AddListener(() => { Left(); });
        _rightButton.onClick.AddListener(() => { Right(); });
        _upgradeButtons[0].onClick.AddListener(() => { OpenUpgradePopup(CarPropertyType.Engine); });
        _upgradeButtons[1].onClick.AddListener(() => { OpenUpgradePopup(CarPropertyType.Brakes); });
        _upgradeButtons[2].onClick.AddListener(() => { OpenUpgradePopup(CarPropertyType.Tires); });
        _upgradeButtons[3].onClick.AddListener(() => { OpenUpgradePopup(CarPropertyType.Clearence); });
        _upgradeButton.onClick.AddListener(() => { ShowUpgrade(); });
        _buyButton.onClick.AddListener(() => { BuyCar(); });
        // A RewardSpinScript must exist in the scene, because the result of the search is used
        // directly.
        FindObjectOfType<RewardSpinScript>().rewardSpinUIHandler.DiscountEnabled += EnableDiscount;
        SetCurrentCar(0);
    }

    /// <summary>
    /// Example: a value of 20 shows "(-20%)", and a car priced 1000 then costs 1000 - 1000/100*20 =
    /// 800 in BuyCar.
    /// </summary>
    void EnableDiscount(int discountValue)
    {
        _discountValue = discountValue;
        _discount.enabled = true;
        _discount.text = "(-" + discountValue + "%)";
    }

    /// <summary>
    /// Leaving the screen drops the discount, so a spin reward applies only while the garage stays
    /// open.
    /// </summary>
    private void OnDisable()
    {
        DiscountIsActive = false;
        _discountValue = 0;
        _discount.enabled = false;
    }

    /// <summary>
    /// Hides every model, picks the model array for the saved category and shows car 0 with the
    /// left arrow disabled. Only MonsterTruck has a case, so any other category leaves
    /// _currentCarContainer unchanged.
    /// </summary>
    private void OnEnable()
    {
        foreach(GameObject cr in monstertrucksCars)
            cr.SetActive(false);

        CarType carType = DataContainer.instance.playerData.CurrentCarCategory;

        switch (carType)
        {
            case CarType.MonsterTruck:
                _currentCarContainer = monstertrucksCars;
                break;
        }

        _leftButton.interactable = false;
        _currentCarContainer[0].SetActive(true);
        _leftButton.interactable = false;
        _rightButton.interactable = true;
        _currentCar = 0;
        SetCurrentCar(0);
    }

    /// <summary>
    /// Hides all popups and then shows the first one whose PropertyType matches. First throws if no
    /// popup matches.
    /// </summary>
    void OpenUpgradePopup(CarPropertyType propType)
    {
        for(int i = 0; i < _upgradePopups.Length; i++)
        {
            _upgradePopups[i].gameObject.SetActive(false);
        }
        _upgradePopups.First(x => x.PropertyType == propType).gameObject.SetActive(true);
    }

    void BuyCar()
    {
        // The lookup is by category and then by _currentCar, the same as in SetCurrentCar.
        CarProps car = DataContainer.instance.playerData.carsData.cars.First(x => x.carType == DataContainer.instance.playerData.CurrentCarCategory)
               .cars[_currentCar];

        // Discounted price is Price - Price/100*discount, computed as a float. For example, Price
        // 1500 with 10% gives 1500 - 15*10 = 1350, and gold must be at least that.
        if (DataContainer.instance.playerData.Gold >= car.Price - car.Price / 100f * _discountValue)
        {
            // Unlocking first lets SetCurrentCar make this the current car and swap the buy button
            // for the upgrade button.
            car.Unlock = true;
            DataContainer.instance.playerData.Gold -= car.Price - car.Price / 100f * _discountValue;
            SetCurrentCar(_currentCar);
            MenuManager.Instance.UpdateGoldLabels();

            // Saves only after both the gold and the unlock state have changed.
            DataContainer.instance.SaveData.Save();
            MenuManager.Instance.BuySnd.Play();
        }
    }

    void ShowUpgrade()
    {
        // Invoking the first upgrade button opens the Engine popup by default. The arrows and the
        // upgrade button stay hidden until OnBackButton restores them.
        _upgradeButtons[0].onClick.Invoke();
        _upgradesBlock.SetActive(true);
        _upgradeButton.gameObject.SetActive(false);
        _leftButton.gameObject.SetActive(false);
        _rightButton.gameObject.SetActive(false);
    }

    private void Left()
    {
        // Disabling the left button at index 0 is what keeps this decrement from going negative.
        _currentCar--;
        _rightButton.interactable = true;
        ShowCar();
        if (_currentCar == 0)
        {
            _leftButton.interactable = false;
            return;
        }
        
    }

    private void Right()
    {
        // Disabling the right button at the last index is what keeps this increment in range.
        _currentCar++;
        _leftButton.interactable = true;
        ShowCar();
        if (_currentCar == _currentCarContainer.Length - 1)
        {
            _rightButton.interactable = false;
            return;
        }
        
    }

    /// <summary>
    /// A locked car still shows its price and stats but does not replace playerData.CurrentCar, so
    /// the last unlocked car viewed stays selected.
    /// </summary>
    public void SetCurrentCar(int i)
    {
        CarProps car = DataContainer.instance.playerData.carsData.cars.First(x => x.carType == DataContainer.instance.playerData.CurrentCarCategory)
                .cars[i];
        if (car.Unlock)
        {
            DataContainer.instance.playerData.CurrentCar = car;
        }
            
        UpdateIndicators(car);
        _buyButton.gameObject.SetActive(!car.Unlock);
        _upgradeButton.gameObject.SetActive(car.Unlock);
        // Shows the full price, without the spin discount.
        CarPrice.text = car.Price.ToString();
        _lock.SetActive(!car.Unlock);
        // Every popup receives the same car, whatever its property type.
        foreach(UpgradePopup x in _upgradePopups)
        {
            x.Init(car);
        }
    }

    void ShowCar()
    {
        foreach (GameObject cr in _currentCarContainer)
            cr.SetActive(false);
        _currentCarContainer[_currentCar].SetActive(true);
        SetCurrentCar(_currentCar);
    }

    public void UpdateIndicators(CarProps car)
    {
        foreach (PropertyIndicator ind in _indicators)
            ind.UpdateIndicator(car);
    }

    /// <summary>
    /// Back first closes the upgrade block if it is open and restores the paging controls.
    /// Otherwise it returns to the game mode screen.
    /// </summary>
    internal override void OnBackButton()
    {
        base.OnBackButton();
        if (_upgradesBlock.activeSelf)
        {
            _upgradesBlock.SetActive(false);
            _upgradeButton.gameObject.SetActive(true);
            _leftButton.gameObject.SetActive(true);
            _rightButton.gameObject.SetActive(true);
            foreach (UpgradePopup upgrade in _upgradePopups)
                upgrade.gameObject.SetActive(false);
        }
        else
        {
            MenuManager.Instance.OpenScreen(MenuManager.Instance.chooseGameModeScreen);
        }
    }
}

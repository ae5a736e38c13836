/*
 * Category screen with three buttons. Each button stores its CarType in player data and then
 * resets the garage screen to car index 0. The back button returns to map selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseCarCategoryScreen : MenuScreen
{
    [SerializeField]
    private Button _offroadButton;

    [SerializeField]
    private Button _monsterButton;

    [SerializeField]
    private Button _truckButton;

    /// <summary>
    /// The base Start runs before the listeners are added.
    /// </summary>
    internal override void Start()
    {
        base.Start();
        _offroadButton.onClick.AddListener(() => { SetCarType(CarType.Offroad); });

        _monsterButton.onClick.AddListener(() => { SetCarType(CarType.MonsterTruck); });

        _truckButton.onClick.AddListener(() => { SetCarType(CarType.Truck); });
    }

    /// <summary>
    /// The category is stored before SetCurrentCar(0) runs, so the garage is reset only after the
    /// new category is in player data.
    /// </summary>
    public void SetCarType(CarType carType)
    {
        DataContainer.instance.playerData.CurrentCarCategory = carType;
        (MenuManager.Instance.garageScreen as GarageScreen).SetCurrentCar(0);
    }

    internal override void OnBackButton()
    {
        base.OnBackButton();
        MenuManager.Instance.OpenScreen(MenuManager.Instance.chooseMapScreen);
    }
}

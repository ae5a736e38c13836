/*
 * Menu button that sets a fixed car category and opens the game-mode screen. It also makes that
 * category's default car, chosen by a fixed key, the current car. Start wires the click to
 * OnClick. OnClick must store the category before it calls GetCurrentCar, because GetCurrentCar
 * reads the category back from player data.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChooseCarCategoryButton : MenuScreen
{
    [SerializeField]
    private CarType _carType;

    [SerializeField]
    private Button _categoryButton;

    [SerializeField]
    private Text _categoryLabel;

    private void Start()
    {
        _categoryButton.onClick.AddListener(() =>
        {
            OnClick();
        });

    }

    private void OnClick()
    {
        // This is written first because GetCurrentCar switches on this value rather than on
        // _carType.
        DataContainer.instance.playerData.CurrentCarCategory = _carType;
        MenuManager.Instance.OpenScreen(MenuManager.Instance.chooseGameModeScreen);
        DataContainer.instance.playerData.CurrentCar = GetCurrentCar();
    }

    private CarProps GetCurrentCar()
    {
        CarProps carProps = new CarProps();
        // A category not listed here returns the new, default-constructed CarProps. Each lookup
        // uses First, which throws InvalidOperationException if no group or key matches.
        switch (DataContainer.instance.playerData.CurrentCarCategory)
        {
            case CarType.Offroad:
                // Finds the group whose carType equals the category, then the car in it whose
                // CarKey is "Offroad1".
                carProps = DataContainer.instance.playerData.carsData.cars.First(x => x.carType ==
                        DataContainer.instance.playerData.CurrentCarCategory).cars.First(x =>
                        x.CarKey == "Offroad1");
                break;
            case CarType.MonsterTruck:
                carProps = DataContainer.instance.playerData.carsData.cars.First(x => x.carType ==
                        DataContainer.instance.playerData.CurrentCarCategory).cars.First(x =>
                        x.CarKey == "MonsterTruck1");
                break;
            case CarType.Truck:
                carProps = DataContainer.instance.playerData.carsData.cars.First(x => x.carType ==
                        DataContainer.instance.playerData.CurrentCarCategory).cars.First(x =>
                        x.CarKey == "Truck1");
                break;
        }

        return carProps;
    }

}

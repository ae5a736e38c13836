/*
 * Game-mode screen. It shows the localized name of the current map and routes to time mode, rivals
 * mode or the garage. OnEnable runs on every activation and refreshes the map name from player
 * data, while Start wires the buttons once. The two mode buttons write the chosen GameMode into
 * player data before they open their level screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GM.Localization;

public class ChooseGameModeScreen : MenuScreen
{
    [Header("Кнопки")] [SerializeField]
    private Button _timeModeButton;

    [SerializeField]
    private Button _rivalsModeButton;

    [SerializeField]
    private Button _garageButton;

    [Header("Лейблы")] [SerializeField]
    private Text _timeModeLabel;

    [SerializeField]
    private Text _rivalsModeLabel;

    [SerializeField]
    private Text _garageLabel;
    
    [SerializeField]
    private Text _mapName;

    private void OnEnable()
    {
        string tr = string.Empty;

        // Picks a phrase key per category; any other category leaves tr empty.
        switch (DataContainer.instance.playerData.CurrentCarCategory)
        {
            case CarType.MonsterTruck:
                tr = "Phrase4";
                break;
            case CarType.Offroad:
                tr = "Phrase5";
                break;
            case CarType.Truck:
                tr = "Phrase6";
                break;
        }

        SetMapName();
    }

    private void SetMapName()
    {
        string Name = string.Empty;

        // The map-to-key table is not one-to-one. Map1 reads "Map2", Map2 and Map6 both read
        // "Map6", Map3 and Map5 both read "Map5", and Map4 reads "Map4".
        switch (DataContainer.instance.playerData.CurrentMap)
        {
            case MapType.Map1:
                Name =LocalizationService.Instance.GetTextByKey("Map2");
                break;
            case MapType.Map2:
                Name = LocalizationService.Instance.GetTextByKey("Map6");
                break;
            case MapType.Map3:
                Name = LocalizationService.Instance.GetTextByKey("Map5");
                break;
            case MapType.Map4:
                Name = LocalizationService.Instance.GetTextByKey("Map4");
                break;
            case MapType.Map5:
                Name = LocalizationService.Instance.GetTextByKey("Map5");
                break;
            case MapType.Map6:
                Name = LocalizationService.Instance.GetTextByKey("Map6");
                break;
            // Any other MapType throws, so OnEnable stops before _mapName is updated.
            default:
                throw new ArgumentOutOfRangeException();
        }

        _mapName.text = Name;
    }

    internal override void Start()
    {
        base.Start();
        SetButtons();
        
        SetLabels();
    }

    private void SetButtons()
    {
        // The mode is stored before the level screen opens, so it is already set when that screen
        // appears.
        _timeModeButton.onClick.AddListener(() =>
        {
            SetGameMode(GameMode.Time);
            MenuManager.Instance.OpenScreen(MenuManager.Instance.chooseTimeModeLevels);
        });

        _rivalsModeButton.onClick.AddListener(() =>
        {
            SetGameMode(GameMode.Rivals);
            MenuManager.Instance.OpenScreen(MenuManager.Instance.chooseRivalModeLevels);
        });

        // The garage route leaves CurrentGameMode unchanged.
        _garageButton.onClick.AddListener(() => { MenuManager.Instance.OpenScreen(MenuManager.Instance.garageScreen); });
    }

    private void SetLabels()
    {
        
    }


    private void SetGameMode(GameMode gameMode)
    {
        DataContainer.instance.playerData.CurrentGameMode = gameMode;
    }

    /// <summary>
    /// Back goes to map selection, not to the category screen.
    /// </summary>
    internal override void OnBackButton()
    {
        base.OnBackButton();
        MenuManager.Instance.OpenScreen(MenuManager.Instance.chooseMapScreen);
    }
}

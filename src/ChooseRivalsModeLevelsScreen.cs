/*
 * Pages through the level groups in _screens with left and right arrows. At each end the matching
 * arrow is disabled, which keeps _currentScreen in range. The left arrow starts disabled because
 * the index starts at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseRivalsModeLevelsScreen : MenuScreen
{
    [SerializeField]
    private Button _leftButton;

    [SerializeField]
    private Button _rightButton;

    [SerializeField]
    private GameObject[] _screens;
    /// <summary>
    /// Index of the visible page. It starts at 0 and is not reset when the screen is reopened.
    /// </summary>
    int _currentScreen;

    [SerializeField]
    private RivalsModeLevelButton[] _buttons;

    private void SetColor()
    {
    }

    internal override void Start()
    {
        base.Start();

        _leftButton.onClick.AddListener(() =>
        {
            Left();
        });
        
        _rightButton.onClick.AddListener(() =>
        {
            Right();
        });

        _leftButton.interactable = false;
    }

    void Left()
    {
        _currentScreen--;
        _rightButton.interactable = true;
        ShowScreen();

        if (_currentScreen == 0)
            _leftButton.interactable = false;

    }
    void Right()
    {
        _currentScreen++;
        _leftButton.interactable = true;
        ShowScreen();

        // Example: with 3 pages, moving right from 1 to 2 makes 2 equal Length - 1, so the right
        // arrow is disabled.
        if (_currentScreen == _screens.Length - 1)
            _rightButton.interactable = false;
    }

    /// <summary>
    /// Every page is hidden, then only the current one is shown. Until the first arrow press,
    /// whatever page the scene has active stays visible.
    /// </summary>
    void ShowScreen()
    {
        foreach (GameObject g in _screens)
        {
            g.SetActive(false);
        }
        _screens[_currentScreen].SetActive(true);
    }

    internal override void OnBackButton()
    {
        base.OnBackButton();
        MenuManager.Instance.OpenScreen(MenuManager.Instance.chooseGameModeScreen);
    }
}

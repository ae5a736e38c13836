/*
 * Map selection screen. Each time it is enabled it shows the daily reward object and calls Init on
 * every MapButton, and it hides the reward again when disabled. LockButtons and UnlockButtons set
 * interactable on both button arrays together.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseMapScreen : MenuScreen
{
    /// <summary>
    /// These MapButton components are separate from _mapButtons; only the Button arrays are locked
    /// and unlocked.
    /// </summary>
    public MapButton[] mapButtons;

    [SerializeField]
    private Button[] _mapButtons;

    [SerializeField]
    private Button[] _downloadButtons;

    [SerializeField]
    private GameObject _dailyReward;

    private void OnEnable()
    {
        _dailyReward.SetActive(true);
        foreach (var mapButton in mapButtons)
        {
            mapButton.Init();
        }
    }

    private void OnDisable()
    {
        _dailyReward.SetActive(false);
    }

    public void LockButtons()
    {
        foreach (Button button in _mapButtons)
        {
            // GetComponent<Button> on a Button returns the Button on the same GameObject.
            button.GetComponent<Button>().interactable = false;
        }

        foreach (Button button in _downloadButtons)
        {
            button.GetComponent<Button>().interactable = false;
        }
    }

    public void UnlockButtons()
    {
        foreach (Button button in _mapButtons)
        {
            button.GetComponent<Button>().interactable = true;
        }

        foreach (Button button in _downloadButtons)
        {
            button.GetComponent<Button>().interactable = true;
        }
    }
}

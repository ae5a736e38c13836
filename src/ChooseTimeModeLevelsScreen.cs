/*
 * Shows the level set for the current map on enable. The MapType value is cast to an index into
 * _maps. Back hides that set again and returns to mode selection.
 */
using UnityEngine;

public class ChooseTimeModeLevelsScreen : MenuScreen
{
    [SerializeField] private GameObject[] _maps;
    
    internal override void Start()
    {
        base.Start();
    }

    private void OnEnable()
    {
        // The cast relies on _maps being ordered like the MapType values.
        _maps[(int)DataContainer.instance.playerData.CurrentMap].SetActive(true);
    }

    internal override void OnBackButton()
    {
        base.OnBackButton();
        _maps[(int)DataContainer.instance.playerData.CurrentMap].SetActive(false);
        MenuManager.Instance.OpenScreen(MenuManager.Instance.chooseGameModeScreen);
    }
}

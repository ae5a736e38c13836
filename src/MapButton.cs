/*
 * Acts as a map selection button that reads its lock state from the saved maps list, using its
 * sibling index in the hierarchy as the map index. Init has to run before clicks do anything,
 * since _unlock starts false and OnClick ignores locked maps. On an unlocked map, a click stores
 * _mapType as the current map and opens the game mode screen.
 */
using GM.Localization;
using UnityEngine;
using UnityEngine.UI;

public class MapButton : MonoBehaviour
{
    [SerializeField]
    Button _mapButton;
    [SerializeField]
    Text _mapLabel;
    [SerializeField]
    Image _lockImage;
    [SerializeField]
    Image _mapAvatar;
    string _mapKey;

    [SerializeField]
    MapType _mapType;

    bool _unlock = false;

    [SerializeField] private GameObject LoadMapBtn;
    [SerializeField] private DLCSystem.DLCDownloader DlcDownloader;
    private void Start()
    {
        _mapButton.onClick.AddListener(() => { OnClick(); });
    }

    public void Init()
    {
        // The first child button maps to maps[0], the second to maps[1], and so on.
        int id = this.transform.GetSiblingIndex();
        Map[] maps = DataContainer.instance.playerData.mapsData.maps;
        // The first map is forced unlocked, and the change is written into the shared player data.
        if (id == 0)
        {
            maps[id].Unlock = true;
        }
        // Buttons past the end of the saved map list keep their inspector defaults.
        if(id >= maps.Length) return;
        _mapKey = maps[id].MapKey;
        _unlock = maps[id].Unlock;
        _lockImage.enabled = !_unlock;
        LoadMapBtn.gameObject.SetActive(_unlock);
        if (_unlock) DlcDownloader.DisplayInfoOff();
        // Locked maps draw their avatar at half opacity and keep its RGB values.
        _mapAvatar.color = new Color(_mapAvatar.color.r, _mapAvatar.color.g, _mapAvatar.color.b, _unlock ? 1f : 0.5f);
    }

    /// <summary>
    /// This public entry point runs the same lock check as the button's own listener.
    /// </summary>
    public void OpenMap()
    {
        OnClick();
    }
    void OnClick()
    {
        if (!_unlock)
            return;
        Debug.Log("Current map 1: " + DataContainer.instance.playerData.CurrentMap);
        Debug.Log("Current map 2: " + _mapType);
        DataContainer.instance.playerData.CurrentMap = _mapType;
        Debug.Log("Current map 3: " + DataContainer.instance.playerData.CurrentMap);
        MenuManager.Instance.OpenScreen(MenuManager.Instance.chooseGameModeScreen);
    }

    /// <summary>
    /// Picks a localization key by map type and logs the text. Types outside Map1 to Map6 leave the
    /// phrase empty.
    /// </summary>
    void ShowInfo()
    {
        Debug.Log("!");
        string phrase = string.Empty;
        switch (_mapType)
        {
            case MapType.Map1:
                phrase = MonoSingleton<LocalizationService>.Instance.GetTextByKey("Phrase8");
                break;
            case MapType.Map2:
                phrase = MonoSingleton<LocalizationService>.Instance.GetTextByKey("Phrase9");
                break;
            case MapType.Map3:
                phrase = MonoSingleton<LocalizationService>.Instance.GetTextByKey("Phrase9");
                break;
            case MapType.Map4:
                phrase = MonoSingleton<LocalizationService>.Instance.GetTextByKey("Phrase10");
                break;
            case MapType.Map5:
                phrase = MonoSingleton<LocalizationService>.Instance.GetTextByKey("Phrase11");
                break;
            case MapType.Map6:
                phrase = MonoSingleton<LocalizationService>.Instance.GetTextByKey("Phrase12");
                break;
        }

        Debug.Log(phrase);
    }
}

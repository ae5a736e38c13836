/*
 * Acts as a time mode level button whose level id is its sibling index. Clicking it stores that id
 * as the current mission and starts the game. Each time it is enabled, it shows a 1-based label
 * and sets its lock from the saved TimeModeProgress for the current map and car category.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TimeModeLevelButton : MonoBehaviour
{
    [SerializeField]
    Image _lockImage;
    [SerializeField]
    Button _levelButton;
    [SerializeField]
    Text _levelIndex;
    void Init()
    {
        // The buttons must be direct siblings in level order, because the id is only the sibling
        // index.
        int _id = this.transform.GetSiblingIndex();
        _levelButton.onClick.AddListener(() => 
        {
            DataContainer.instance.playerData.CurrentMission = _id;
            MenuManager.Instance.ToGame();
        });
    }

    void Start()
    {
        Init();
    }

    private void OnEnable()
    {
        int _id = this.transform.GetSiblingIndex();
        _levelButton.interactable = GetLevelUnlock(_id);
        // The label is 1-based, so id 0 shows "1".
        _levelIndex.text = (_id + 1).ToString();
        _lockImage.enabled = !GetLevelUnlock(_id);
    }

    /// <summary>
    /// Id 0 is always open, and other ids open up to and including the saved progress. For example,
    /// progress 4 opens ids 0 to 4.
    /// </summary>
    bool GetLevelUnlock(int id)
    {
        if (id == 0)
            return true;

        if (id > GetCurrentMapProgress())
            return false;

        return true;
    }

    int GetCurrentMapProgress()
    {
        return GetCurrentMap().mapProgress.First(x => x.carType == DataContainer.instance.playerData.CurrentCarCategory).TimeModeProgress;
    }

    Map GetCurrentMap()
    {
        return DataContainer.instance.playerData.mapsData.maps.First(x => x.mapType == DataContainer.instance.playerData.CurrentMap);
    }
}

/*
 * Acts as a rival mode level button whose level id comes from its place in the hierarchy, with
 * three buttons per parent row. Start adds a click listener that stores the id as the current
 * mission and starts the game, and it shows the reward from StaticData. Each time the button is
 * enabled it rechecks the lock against the saved rival mode progress for the current map and car
 * category, and shows the rival name for that id.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RivalsModeLevelButton : MonoBehaviour
{
    [SerializeField]
    Image _lockImage;
    [SerializeField]
    Button _levelButton;
    [SerializeField]
    Text _rivalName;
    [SerializeField]
    Image _rivalAvatar;
    [SerializeField]
    Text _reward;
    [SerializeField] Image _difficultyImage;

    /// <summary>
    /// Indexed by level id in OnEnable, so it covers ids 0 to 19.
    /// </summary>
    string[] _names = new string[] {"Pedal to Metal", "Road Rush", "Fast and Angry", "High Road", "Crash Course", "Hard Drive", "Wheel of Steel", "Offroad Hogs", "Eating Dust", "Hell on Wheels", "Storm and Race", "Into the Wild", "Top Gear", "Rally-palooza", "Demon Speeding", "Riding and Dirty", "Glory Ride", "The Impassable", "Tour of Champions", "Race of the Titans"};

    void Init()
    {
        // Example: the second button (index 1) in the third row (index 2) gives 3*2+1 = 7.
        int _id = 3 * transform.parent.GetSiblingIndex() + transform.GetSiblingIndex();
        _levelButton.onClick.AddListener(() => 
        {
            DataContainer.instance.playerData.CurrentMission = _id;
            MenuManager.Instance.ToGame();
        });
        // The reward text is set once here and is not refreshed on enable.
        _reward.text = StaticData.GetRivalModeReward(_id, 1).ToString();
    }

    void Start()
    {
        Init();
    }

    private void OnEnable()
    {
        // OnEnable takes the id the same way as Init, from this object and its parent.
        int _id = 3 * transform.parent.GetSiblingIndex() + transform.GetSiblingIndex();
        _levelButton.interactable = GetLevelUnlock(_id);
        _rivalName.text = "Ololo " + (_id + 1);
        _lockImage.enabled = !GetLevelUnlock(_id);
        _rivalName.text = _names[_id];
    }

    void SetReward()
    {
    }

    /// <summary>
    /// Level 0 is always open, and any other id opens when it is at most the saved progress. For
    /// example, progress 2 unlocks ids 0, 1 and 2.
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
        // First throws if the current map has no progress entry for the current car category.
        return GetCurrentMap().mapProgress.First(x => x.carType == DataContainer.instance.playerData.CurrentCarCategory).RivalModeProgress;
    }

    Map GetCurrentMap()
    {
        return DataContainer.instance.playerData.mapsData.maps.First(x => x.mapType == DataContainer.instance.playerData.CurrentMap);
    }
}

/*
 * Holds references to every menu screen and switches between them: OpenScreen closes all six
 * screens before opening the requested one. Other code reaches it through a static Instance set in
 * Awake, with a scene search as fallback. ToGame shows the loading overlay and loads the scene for
 * the saved current map, either from a DLC bundle or by scene name, depending on isDLC. It also
 * owns the purchase and upgrade sounds, the info popup and the gold labels, which other screens
 * refresh after spending gold.
 */
using DLCSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    [Header("Экраны")]
    public MenuScreen chooseMapScreen;
    public MenuScreen chooseCarCategoryScreen;
    public MenuScreen chooseGameModeScreen;
    public MenuScreen garageScreen;
    public MenuScreen chooseTimeModeLevels;
    public MenuScreen chooseRivalModeLevels;
    [Header("Лоадинг")]
    [SerializeField]
    GameObject _loading;
    /// <summary>
    /// Chooses between loading maps from asset bundles through DLCManager and loading scenes by
    /// name.
    /// </summary>
    [SerializeField] private bool isDLC;

    [Header("Звуки")]
    [SerializeField]
    AudioSource _buySnd;
    [SerializeField]
    AudioSource _upgradeSnd;

    [Space]
    [SerializeField]
    InfoPopup _infoPopup;

    static MenuManager _instance;
    public Text[] goldLabels;

    public GameObject Loading { get => _loading; }
    public bool IsDLC => isDLC;

    public AudioSource BuySnd { get => _buySnd; set => _buySnd = value; }
    public AudioSource UpgradeSnd { get => _upgradeSnd; set => _upgradeSnd = value; }

    /// <summary>
    /// Returns the instance assigned in Awake. If it is read before that, it searches the scene
    /// once and caches the result.
    /// </summary>
    public static MenuManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MenuManager>();
            }
            return _instance;
        }
    }



    /// <summary>
    /// Closing all screens first leaves the requested one as the only visible screen among the six,
    /// even if it was already open.
    /// </summary>
    public void OpenScreen(MenuScreen screen)
    {
        CloseAll();
        screen.Open(true);
    }

    public void ToGame()
    {
        // Shows the overlay before any load is requested, and nothing in this method hides it
        // again.
        Loading.SetActive(true);

        string mapType = string.Empty;

        Debug.Log("CURRENT MAP TYPE IN MENU" + DataContainer.instance.playerData.CurrentMap);
        
        // Only Map1 to Map4 have cases. The DLC branch returns right after requesting the bundle
        // scene, while the other branch loads by scene name through SceneManager.
        switch (DataContainer.instance.playerData.CurrentMap)
        {
            case MapType.Map1:
                if (isDLC)
                {
                    Singleton<DLCManager>.Instance.LoadSceneFromDLC("map1bundle");
                    return;
                }
                    
                SceneManager.LoadScene("Map1");
                break;
            case MapType.Map2:
                if (isDLC)
                {
                    Singleton<DLCManager>.Instance.LoadSceneFromDLC("map2bundle");
                    return;
                }
                    
                SceneManager.LoadScene("Map2");
                break;
            case MapType.Map3:
                if (isDLC)
                {
                    Singleton<DLCManager>.Instance.LoadSceneFromDLC("map3bundle");
                    return;
                }
                    
                SceneManager.LoadScene("Map3");
                break;
            case MapType.Map4:
                if (isDLC)
                {
                    Singleton<DLCManager>.Instance.LoadSceneFromDLC("map4bundle");
                    return;
                }
                    
                SceneManager.LoadScene("Map4");
                break;
        }
    }

    public void ShowPopupInfo(string message)
    {
        // Opens the popup before setting its message.
        _infoPopup.Open(true);
        _infoPopup.ShowInfo(message);
    }

    /// <summary>
    /// Writes the saved gold total to every label. Purchases and upgrades call this after spending
    /// gold.
    /// </summary>
    public void UpdateGoldLabels()
    {
        foreach(var x in goldLabels)
        {
            Debug.Log("!!'");
            x.text = DataContainer.instance.playerData.Gold.ToString();
        }
    }

    /// <summary>
    /// Sets MonsterTruck as the car category on every menu start; the cast requires
    /// chooseCarCategoryScreen to be a ChooseCarCategoryScreen. It also resets SettingsShowed to 0
    /// each time.
    /// </summary>
    void Start()
    {
        (chooseCarCategoryScreen as ChooseCarCategoryScreen).SetCarType(CarType.MonsterTruck);
        PlayerPrefs.SetInt("SettingsShowed", 0);
        UpdateGoldLabels();
        // notifications
        if (!PlayerPrefs.HasKey("firstStart"))
        {
            PlayerPrefs.SetInt("firstStart", 1);
            return;
        }
        // Runs only on launches after the first, because the first launch only records the
        // firstStart key and returns.
        GM_Notifications.instance.SendNotification(string.Empty, "The race is about to start! Buckle up.", 86400);
    }

    void CloseAll()
    {
        chooseMapScreen.Open(false);
        chooseCarCategoryScreen.Open(false);
        chooseGameModeScreen.Open(false);
        garageScreen.Open(false);
        chooseTimeModeLevels.Open(false);
        chooseRivalModeLevels.Open(false);
    }

    /// <summary>
    /// Setting the instance here lets other components' Start methods reach it without a scene
    /// search.
    /// </summary>
    private void Awake()
    {
        _instance = this;
    }
}

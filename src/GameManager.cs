/*
 * Runs one race scene from setup to result. Start calls Init, which shows settings on first launch
 * and prepares the mission, the mode manager, rescue and the offroad controls. Two seconds later a
 * countdown holds both cameras off and orbits the car with the rotator. It then sets Go, switches
 * to the follow camera and releases every car. Win and Lose return to the rotator and open their
 * popup a second later. Win also saves mission progress before NextMission, RestartMission or
 * ToMenu loads another scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DLCSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Основной скрипт, управляет игровым режимом
/// </summary>
public class GameManager : MonoBehaviour
{
    public GameObject arrow;
    public enum ControlType
    {
        SteeringWheel,
        Arrows
    }
    /// <summary>
    /// When set, Map1 to Map4 load by their bundle scene names through DLCManager instead of
    /// SceneManager.
    /// </summary>
    [SerializeField]
    private bool isDLC = false;
    
    [SerializeField]
    private GameObject[] _dirtSplashes;

    private bool _go = false;

    private static GameManager _instance;

    public GameCar currentPlayerCar;
    
    public AudioSource winSnd;
    
    public AudioSource loseSnd;

    public GameObject[] DirtSplashes
    {
        get { return _dirtSplashes; }
    }

    /// <summary>
    /// Stays false through the countdown, becomes true at its end and goes back to false on a win
    /// or a loss.
    /// </summary>
    public bool Go
    {
        get { return _go; }
        set { _go = value; }
    }

    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }

            return _instance;
        }
    }

    public void SwitchCamera()
    {
    }
    
    /// <summary>
    /// The instance is assigned here so that other objects' Start calls can reach it. Time scale is
    /// reset to 1 so any earlier change to it does not carry into this scene.
    /// </summary>
    private void Awake()
    {
        Debug.Log("CURRENT MAP TYPE IN GAME MANAGER" + DataContainer.instance.playerData.CurrentMap);
        _instance = this;
        Time.timeScale = 1;
        Invoke("Test", 0.5f);
    }

    void Test()
    {
        Debug.Log("OLOLOLO: " + DataContainer.instance.playerData.CurrentMap);
    }

    private void Start()
    {
        Debug.Log("START !!!");
        Init();
    }

    /// <summary>
    /// The settings popup opens only while the SettingsShowed preference is 0, so it shows once per
    /// install. The mode check sends Time to TimeModeManager and every other mode to
    /// RivalsModeManager. The offroad controller is looked up on the player car and handed the GUI
    /// buttons before the countdown is scheduled.
    /// </summary>
    private void Init()
    {
        //if settings popup doesnt show, show it
        if (PlayerPrefs.GetInt("SettingsShowed", 0) == 0)
        {
            GuiManager.Instance.pausePopup.SettingsPopup.Open();
            PlayerPrefs.SetInt("SettingsShowed", 1);
        }
        
        MissionManager.Instance.Init();
        if (DataContainer.instance.playerData.CurrentGameMode == GameMode.Time)
            TimeModeManager.Instance.Init();
        else
            RivalsModeManager.Instance.Init();
        RescueManager.Instance.Init();
        Instance.currentPlayerCar.OffroadController = Instance.currentPlayerCar.GetComponent<OffroadCarController>();
        Instance.currentPlayerCar.OffroadController.Init(GuiManager.Instance.lowButton,
            GuiManager.Instance.diffButton,
            GuiManager.Instance.lowOnButton,
            GuiManager.Instance.lowOffButton,
            GuiManager.Instance.diffLockOnButton,
            GuiManager.Instance.diffLockOffButton);
        
        Invoke("StartCountdown", 2f);
    }

    void StartCountdown()
    {
        // Both gameplay cameras stay off and the rotator orbits the car until Countdown switches
        // back.
        CameraManager.Instance.cameras[0].enabled = false;
        CameraManager.Instance.cameras[1].enabled = false;
        CameraManager.Instance.Rotator.enabled = true;
        StartCoroutine(Countdown());
    }

    /// <summary>
    /// Открыть попап паузы
    /// </summary>
    public void Pause()
    {
        GuiManager.Instance.pausePopup.Open();
    }

    /// <summary>
    /// Следующая миссия
    /// </summary>
    public void NextMission()
    {
        MIBEVO_Show.Instance.ShowNow();
        Debug.Log("NEXT MISSION 1");
        // The mission index is advanced before the scene is chosen. Going past index 19 returns to
        // the menu, which allows twenty missions, numbered 0 to 19.
        DataContainer.instance.playerData.CurrentMission += 1;
        var nextScene = String.Empty;
        GuiManager.Instance.Loading.SetActive(true);
        // Maps 5 and 6 have no bundle name. With isDLC set they are still passed to DLCManager,
        // under their plain names.
        switch (DataContainer.instance.playerData.CurrentMap)
        {
            case MapType.Map1:
                nextScene = isDLC ? "map1bundle" : "Map1";
                break;
            case MapType.Map2:
                nextScene = isDLC ? "map2bundle" : "Map2";
                break;
            case MapType.Map3:
                nextScene = isDLC ? "map3bundle" : "Map3";
                break;
            case MapType.Map4:
                nextScene = isDLC ? "map4bundle" : "Map4";
                break;
            case MapType.Map5:
                nextScene = "Map5";
                break;
            case MapType.Map6:
                nextScene = "Map6";
                break;
        }
        Debug.Log("NEXT MISSION 2");
        
        if (DataContainer.instance.playerData.CurrentMission > 19)
        {
            SceneManager.LoadScene("Menu");
            return;
        }

        Debug.Log("NEXT MISSION 3");
        if (!isDLC)
        {
            SceneManager.LoadScene(nextScene);
        }
        else
        {
            Singleton<DLCManager>.Instance.LoadSceneFromDLC(nextScene);
        }
    }

    /// <summary>
    /// Рестарт миссии
    /// </summary>
    public void RestartMission()
    {
        String nextScene = String.Empty;
                MIBEVO_Show.Instance.ShowNow();
        // The same scene table as NextMission, used here with the mission index left unchanged, so
        // the same mission reloads.
        switch (DataContainer.instance.playerData.CurrentMap)
        {
            case MapType.Map1:
                nextScene = isDLC ? "map1bundle" : "Map1";
                break;
            case MapType.Map2:
                nextScene = isDLC ? "map2bundle" : "Map2";
                break;
            case MapType.Map3:
                nextScene = isDLC ? "map3bundle" : "Map3";
                break;
            case MapType.Map4:
                nextScene = isDLC ? "map4bundle" : "Map4";
                break;
            case MapType.Map5:
                nextScene = "Map5";
                break;
            case MapType.Map6:
                nextScene = "Map6";
                break;
        }
        
        if (!isDLC)
        {
            SceneManager.LoadScene(nextScene);
        }
        else
        {
            Singleton<DLCManager>.Instance.LoadSceneFromDLC(nextScene);
        }
        GuiManager.Instance.Loading.SetActive(true);
    }
    
    /// <summary>
    /// В главное меню
    /// </summary>
    public void ToMenu()
    {
        GuiManager.Instance.Loading.SetActive(true);
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// В случае победы
    /// </summary>
    [ContextMenu("WIN")]
    public void Win()
    {
        // forDailyReward counts finished races, wins and losses alike, in player preferences.
        PlayerPrefs.SetInt("forDailyReward", PlayerPrefs.GetInt("forDailyReward", 0) + 1);
        CameraManager.Instance.cameras[0].enabled = false;
        CameraManager.Instance.cameras[1].enabled = false;
        CameraManager.Instance.Rotator.enabled = true;
        Go = false;
        // The delay gives the rotator shot a second before the popup and sound appear.
        Invoke("ShowWin", 1f);
    }

    private void ShowWin()
    {
        //play win snd
        if (winSnd != null)
        {
            winSnd.Play();
        }
        GuiManager.Instance.winPopup.Open();
        SetMapProgress();
    }

    private void ShowLose()
    {
        if (loseSnd != null)
        {
            loseSnd.Play();
        }
        
        Debug.Log("LOSE");
        GuiManager.Instance.losePopup.Open();
    }
    /// <summary>
    /// В случае поражения
    /// </summary>
    [ContextMenu("LOSE")]
    public void Lose()
    {
      
        PlayerPrefs.SetInt("forDailyReward", PlayerPrefs.GetInt("forDailyReward", 0) + 1);
        CameraManager.Instance.cameras[0].enabled = false;
        CameraManager.Instance.cameras[1].enabled = false;
        CameraManager.Instance.Rotator.enabled = true;
        Invoke("ShowLose", 1f);
        Go = false;
    }

    /// <summary>
    /// First throws if no entry matches the current map or car category. Progress moves on only
    /// when the finished mission is the furthest one reached. For example, with progress 3, winning
    /// mission 3 makes it 4, while winning mission 1 leaves it at 3.
    /// </summary>
    private void SetMapProgress()
    {
        var map = DataContainer.instance.playerData.mapsData.maps
            .First(x => x.mapType == DataContainer.instance.playerData.CurrentMap);
        var progress = map.mapProgress.First(x =>
            x.carType == DataContainer.instance.playerData.CurrentCarCategory);
        Debug.Log("000000000000000000000000000000");
        if (DataContainer.instance.playerData.CurrentGameMode == GameMode.Time)
        {
            Debug.Log("TIME");
            if (progress.TimeModeProgress == DataContainer.instance.playerData.CurrentMission)
            {
                Debug.Log("111111111111");
                progress.TimeModeProgress++;
            }
        }
        else
        {
            Debug.Log("RIVALS");
            if (progress.RivalModeProgress == DataContainer.instance.playerData.CurrentMission)
            {
                progress.RivalModeProgress++;
            }
        }

        // Writes the progress change to the save data right away.
        DataContainer.instance.SaveData.Save();
    }

    /// <summary>
    /// Сохраняем предпочтительное управление
    /// </summary>
    /// <param name="type">Управление, которое нужно сохранить</param>
    public void ChangeSteering(ControlType type)
    {
        Debug.Log("ChangeSteering " + type);
        // Only the RCC steering setting is changed; the choice is not written to preferences here.
        switch (type)
        {
            case ControlType.SteeringWheel:
                RCC_Settings.instance.useSteeringWheelForSteering = true;
                break;
            case ControlType.Arrows:
                RCC_Settings.instance.useSteeringWheelForSteering = false;
                break;

            default:
                throw new ArgumentOutOfRangeException("type", type, null);
        }
    }

    /// <summary>
    /// count starts at 4 and drops before each display, so after a one-second wait the label shows
    /// 3, 2, 1 and then GO!, one second each, which is five seconds in all.
    /// </summary>
    public IEnumerator Countdown()
    {
        GuiManager.Instance.CountdownLabel.gameObject.SetActive(true);
        var count = 4;
        yield return new WaitForSeconds(1);
        while (count > 0)
        {
            count--;
            if (count != 0)
            {
                GuiManager.Instance.CountdownLabel.text = count.ToString();
            }
            else
            {
                GuiManager.Instance.CountdownLabel.text = "GO!";
            }

            yield return new WaitForSeconds(1);
        }

        // Go and the switch to the follow camera happen only after the GO! second has passed.
        Go = true;
        GuiManager.Instance.CountdownLabel.gameObject.SetActive(false);
        CameraManager.Instance.cameras[0].enabled = true;
        CameraManager.Instance.cameras[1].enabled = false;
        CameraManager.Instance.Rotator.enabled = false;
        // Every RCC car in the scene has its controls enabled and its brakes cleared. AI
        // controllers are enabled only after that.
        var cars = FindObjectsOfType<RCC_CarControllerV3>();
        for (var i = 0; i < cars.Length; i++)
        {
            var car = cars[i];
            car.GetComponent<RCC_CarControllerV3>().canControl = true;
            car.GetComponent<RCC_CarControllerV3>().handbrakeInput = 0;
            car.GetComponent<RCC_CarControllerV3>().brakeInput = 0;
        }

        var aiCars = FindObjectsOfType<RCC_AICarController>();
        for (var i = 0; i < aiCars.Length; i++)
        {
            var aiCar = aiCars[i];
            aiCar.enabled = true;
        }
    }
}

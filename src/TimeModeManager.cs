/*
 * Runs a countdown race. Init sets the timer to the mission's time limit, shows it on the GUI,
 * spawns only the player's car at the first spawn point and turns the player's finish into a win.
 * Update ticks the countdown in Time mode while Go is set, and the Timer setter turns reaching
 * zero into a loss.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TimeModeManager : MonoBehaviour
{
    public Text testTimerLabel;
    private float timeMultiplier = 1;
    public float TestTimer;
    public float _timer;
    private static TimeModeManager _instance;
    public static TimeModeManager Instance
    {
        get
        {
            if (_instance == null) { _instance = FindObjectOfType<TimeModeManager>(); }
            return _instance;
        }
    }

    public float Timer
    {
        get
        {
            return _timer;
        }

        // Negative values clamp to zero, so a frame that overshoots still stops at 0. Any set that
        // leaves the timer at zero while Go is set calls Lose.
        set
        {
            _timer = value >= 0 ? value : 0;
            if (_timer <= 0 && GameManager.Instance.Go)
            {
                GameManager.Instance.Lose();
            }
        }
    }
    public void Init()
    {
        ActivateTimer();

        SpawnManager.Instance.CarSpawn(DataContainer.instance.playerData.CurrentCar.CarKey, MissionManager.Instance.currentMission.spawnPoints[0], false);
        GameManager.Instance.currentPlayerCar.OnFinished += OnPlayerFinished;
    }

    private void OnPlayerFinished(PlayerType playerType)
    {
        GameManager.Instance.Win();
    }

    void SetBestTime()
    {
        Map currentMap = DataContainer.instance.playerData.mapsData.maps.First(x => x.mapType == DataContainer.instance.playerData.CurrentMap);
        // Elapsed time is the limit minus what remains, so a 90 second limit with 30 left gives
        // 60. A stored zero counts as no record yet.
        var time = MissionManager.Instance.currentMission.timeLimit - Instance.Timer;
        if (time < currentMap.bestTimeStorage[DataContainer.instance.playerData.CurrentMission]
            || currentMap.bestTimeStorage[DataContainer.instance.playerData.CurrentMission] == 0)
        {
            currentMap.bestTimeStorage[DataContainer.instance.playerData.CurrentMission] = time;
        }
    }

    void IncrementProgress()
    {
        Map currentMap = DataContainer.instance.playerData.mapsData.maps.First(x => x.mapType == DataContainer.instance.playerData.CurrentMap);
        MapProgress currentMapProgress = currentMap.mapProgress.First(x => x.carType == DataContainer.instance.playerData.CurrentCarCategory);
        currentMapProgress.TimeModeProgress++;
    }

    void ActivateTimer()
    {
        Timer = MissionManager.Instance.currentMission.timeLimit;
        GuiManager.Instance.timeLabel.gameObject.SetActive(true);
        GuiManager.Instance.timeLabel.text = FormatTime(_timer);
    }

    void Update()
    {
        // Runs every frame, whatever the mode and whether or not Go is set.
        TestTimer += Time.deltaTime;
        testTimerLabel.text = FormatTime(TestTimer);
        // The countdown only runs in Time mode while Go is set.
        if (DataContainer.instance.playerData.CurrentGameMode == GameMode.Time && GameManager.Instance.Go)
        {
            Timer -= Time.deltaTime;
            GuiManager.Instance.timeLabel.text = FormatTime(_timer);
        }
    }

    /// <summary>
    /// Only the Minutes and Seconds parts are shown, so hours and fractions drop out: 75.9 gives
    /// 01:15 and 3725 gives 02:05.
    /// </summary>
    public static string FormatTime(double seconds)
    {
        var t = TimeSpan.FromSeconds(seconds);
        return string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
    }

    void Awake()
    {
        _instance = this;
    }
}

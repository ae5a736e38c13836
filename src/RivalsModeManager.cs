/*
 * Runs a race against rival cars. Init spawns the player and rivals at the mission's spawn points
 * and hooks their checkpoint and finish events. Each checkpoint passed recomputes the player's
 * place on the GUI label. The player's own finish decides a win or a loss from how many cars have
 * finished so far. Update adds up race time while Go is set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RivalsModeManager : MonoBehaviour
{
    bool _rivalFinished;

    public List<GameCar> rivals;
    private static RivalsModeManager _instance;
    public static RivalsModeManager Instance {
        get {
            if (_instance == null) { _instance = FindObjectOfType<RivalsModeManager>(); }
            return _instance;
        }
    }

    private int _finishedPlayerAmount;
    private int _playerCheckpointsAmount;
    private int _rivalCheckpointsAmount;
    private float _timer;

    public int ourPlace;

    public int FinishedPlayerAmount
    {
        get
        {
            return _finishedPlayerAmount;
        }

        set
        {
            _finishedPlayerAmount = value;
        }
    }

    public int PlayerCheckpointsAmount
    {
        get
        {
            return _playerCheckpointsAmount;
        }

        set
        {
            _playerCheckpointsAmount = value;
        }
    }

    public int RivalCheckpointsAmount
    {
        get
        {
            return _rivalCheckpointsAmount;
        }

        set
        {
            _rivalCheckpointsAmount = value;
        }
    }

    public float Timer
    {
        get
        {
            return _timer;
        }

        set
        {
            _timer = value;
        }
    }

    /// <summary>
    /// Place is one plus the number of rivals with strictly more checkpoints than the player, so
    /// ties go to the player. For example, rivals at 5, 3, 3 and 1 against a player at 3 give place
    /// 2, shown as Place 2/5.
    /// </summary>
    void CheckPlace()
    {
        int ourPos = 0;
        foreach(GameCar rival in rivals)
        {
            if(rival.CheckPointsAmount > GameManager.Instance.currentPlayerCar.CheckPointsAmount)
            {
                ourPos++;
            }
        }
        ourPlace = ourPos + 1;
        GuiManager.Instance.placeLabel.text = "Place " + ourPlace + "/" + (rivals.Count + 1);
    }

    void Awake()
    {
        _instance = this;
    }

    public void Init()
    {
        rivals = new List<GameCar>();
        // Index 0 spawns the player's current car with the false flag, and indices 1 to 4 spawn
        // randomly chosen rival cars with true, so the mission needs at least five spawn points.
        for (int i = 0; i < 5; i++)
        {
            if (i == 0)
            {
                SpawnManager.Instance.CarSpawn(DataContainer.instance.playerData.CurrentCar.CarKey, MissionManager.Instance.currentMission.spawnPoints[i], false);
            }
            else
            {
                SpawnManager.Instance.CarSpawn(GetRivalCarKey(), MissionManager.Instance.currentMission.spawnPoints[i], true);
            }
        }
        // Handlers attach to whatever currentPlayerCar and the rivals list hold after spawning,
        // and the list was emptied just above.
        GameManager.Instance.currentPlayerCar.OnFinished += OnCarFinished;
        foreach(GameCar rival in rivals)
        {
            rival.OnFinished += OnCarFinished;
            rival.OnEnterCheckpoint += OnEnterCheckPoint;
        }
        GameManager.Instance.currentPlayerCar.OnEnterCheckpoint += OnEnterCheckPoint;
        GuiManager.Instance.placeLabel.gameObject.SetActive(true);

        CheckPlace();


    }

    public void SetPlace()
    {
        
    }

    /// <summary>
    /// Rivals and the player alike raise this count, so when the player's finish is handled the
    /// count already includes the player.
    /// </summary>
    private void OnCarFinished(PlayerType playerType)
    {
        FinishedPlayerAmount++;
        if (playerType == PlayerType.Player)
        {
            OnPlayerFinished();
        }
    }

    private void OnEnterCheckPoint(CheckPoint checkPoint, PlayerType playerType)
    {
        if (playerType == PlayerType.Player)
        {
            PlayerCheckpointsAmount++;
        }
        else
        {
            RivalCheckpointsAmount++;
        }
        CheckPlace();
    }

    private void OnPlayerFinished()
    {
        CheckOnEndOfGame();
    }

    private void CheckOnEndOfGame()
    {
        // The player wins when at most three cars, including itself, have finished, which means
        // places 1 to 3. With three rivals already in, the count reaches 4 and the player loses.
        if (FinishedPlayerAmount > 3)
        {
            GameManager.Instance.Lose();
        }
        else
        {
            GameManager.Instance.Win();
        }
    }



    /// <summary>
    /// Only 1, 2 and 3 get their own suffixes, and every other value just appends th, so 4 gives
    /// 4th.
    /// </summary>
    public static string GetFormatPlace(int place)
    {
        string result = string.Empty;
        switch (place)
        {
            case 1:
                result = "1st";
                break;
            case 2:
                result = "2nd";
                break;
            case 3:
                result = "3rd";
                break;
            default:
                result = place.ToString() + "th";
                break;
        }
        return result;
    }

    void Update()
    {
        if (GameManager.Instance.Go)
        {
            Timer += Time.deltaTime;
        }
    }

    string GetRivalCarKey()
    {
        // First throws if no car group matches the current category. Random.Range with int
        // arguments excludes the upper bound, so it can pick any index of the array.
        CarProps[] _cars = DataContainer.instance.playerData.carsData.cars.First(x => x.carType == DataContainer.instance.playerData.CurrentCarCategory).cars;
        return _cars[Random.Range(0, _cars.Length)].CarKey;
    }
}

/*
 * Fills in and runs the win popup. Each time it is enabled, it chooses the time or rivals panel
 * for the game mode. It then shows the results, adds the reward to the player's gold and saves. It
 * offers a double-reward button when an incentivized ad is available and listens for that ad's
 * completion. GiveReward then pays the reward a second time and counts the label up to double.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalroDor.VSRATE;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Окно победы
/// </summary>
public class WinPopup : PopupPanel 
{
	[Header("Общее")]
	[SerializeField]
	private Button _menuButton;
	[SerializeField]
	private Button _rateUsButton;
	[SerializeField]
	private Button _nextMissionButton;
	[SerializeField]
	private Text _rewardLabel;
	
	[Header("Контейнеры для разных режимов")]
	public GameObject timeModeContainer;
	public GameObject rivalModeContainer;
	
	[Header("Режим на время")]
	[SerializeField]
	private Text _currentTime;
	[SerializeField]
	private Text _bestTime;
	
	[Header("Режим с ботами")]
	[SerializeField] private Text _yourTime;
	[SerializeField] public Text _yourPlace;
	
	[Header("Дабл ревард")]
	public Button doubleRewardButton;
	private float money_anim_time = 1f;
	private bool rewardClicked = false;
	/// <summary>
	/// Holds the amount paid in OnEnable, so GiveReward can add the same amount again and double
	/// the total.
	/// </summary>
	private int reward;
	public Text RewardLabel
	{
		get => _rewardLabel;
		set => _rewardLabel = value;
	}
	public Text CurrentTime
	{
		get => _currentTime;
		set => _currentTime = value;
	}
	public Text BestTime
	{
		get => _bestTime;
		set => _bestTime = value;
	}
	public Text YourTime
	{
		get => _yourTime;
		set => _yourTime = value;
	}
	public Text YourPlace
	{
		get => _yourPlace;
		set => _yourPlace = value;
	}

	private void Start()
	{

		_menuButton.onClick.AddListener(()=>{
			GameManager.Instance.ToMenu();
		});
		
		_nextMissionButton.onClick.AddListener(()=>
		{
			GameManager.Instance.NextMission();
		});
		
		_rateUsButton.onClick.AddListener(() =>
		{
				RateUsManager.self.ShowForcedRateUsMessage(true);
			
		});
	}

	internal override void OnEnable()
	{
		base.OnEnable();
		if (DataContainer.instance.playerData.CurrentGameMode == GameMode.Time)
		{
			Debug.Log(GetBestTime());
			Debug.Log(MissionManager.Instance.currentMission.timeLimit - TimeModeManager.Instance.Timer);
			// The run's time is timeLimit minus the manager's Timer. For example, a limit of 120
			// with a Timer of 35 gives 85. A stored best time of 0 counts as no record, so the
			// first win always sets one.
			if (GetBestTime() > MissionManager.Instance.currentMission.timeLimit - TimeModeManager.Instance.Timer || GetBestTime() == 0)
			{
				Debug.Log("SET BEST TIME");
				SetBestTime(MissionManager.Instance.currentMission.timeLimit - TimeModeManager.Instance.Timer);
			}

			timeModeContainer.SetActive(true);
			CurrentTime.text = TimeModeManager.FormatTime(MissionManager.Instance.currentMission.timeLimit - TimeModeManager.Instance.Timer);
			_bestTime.text = TimeModeManager.FormatTime(GetBestTime());
			RewardLabel.text = StaticData.GetTimeModeReward(DataContainer.instance.playerData.CurrentMission, win: true).ToString();
			// Gold for a win depends only on the mission index in time mode, and on the index and
			// finishing place in rivals mode.
			DataContainer.instance.playerData.Gold += StaticData.GetTimeModeReward(DataContainer.instance.playerData.CurrentMission, win: true);
			reward = (int)StaticData.GetTimeModeReward(DataContainer.instance.playerData.CurrentMission, win: true);
			Debug.Log("WIN GOLD TIME");
		}
		else
		{
			rivalModeContainer.SetActive(true);
			RewardLabel.text = StaticData.GetRivalModeReward(DataContainer.instance.playerData.CurrentMission, RivalsModeManager.Instance.ourPlace).ToString();
			DataContainer.instance.playerData.Gold += StaticData.GetRivalModeReward(DataContainer.instance.playerData.CurrentMission, RivalsModeManager.Instance.ourPlace);
			YourTime.text = TimeModeManager.FormatTime(RivalsModeManager.Instance.Timer);
			YourPlace.text = RivalsModeManager.GetFormatPlace(RivalsModeManager.Instance.ourPlace);
			Debug.Log("WIN GOLD RIVALS");
			
			reward = (int)StaticData.GetRivalModeReward(DataContainer.instance.playerData.CurrentMission, RivalsModeManager.Instance.ourPlace);
		
		}

		rewardClicked = false;
		doubleRewardButton.gameObject.SetActive(true);
		// Listeners are cleared because OnEnable runs on each opening, and a new handler is added
		// each time.
		doubleRewardButton.onClick.RemoveAllListeners();
		
		doubleRewardButton.gameObject.SetActive(MIBEVO_Show.IncentivizedAvailable);
		
		// GiveReward is subscribed on each enable and removed in OnDisable and in GiveReward
		// itself. Each opening can therefore pay the bonus at most once.
		MIBEVO_Show.IncentivizedComplited += GiveReward;

		doubleRewardButton.onClick.AddListener(() =>
		{
			rewardClicked = true;
			MIBEVO_Show.Instance.ShowIncentivized();
			doubleRewardButton.gameObject.SetActive(false);
		});

		DataContainer.instance.SaveData.Save();
	}

	[ContextMenu("Double reward")]
	private void GiveReward()
	{
		MIBEVO_Show.IncentivizedComplited -= GiveReward;
		{
			// Adding reward again on top of the amount paid in OnEnable doubles the win's gold.
			DataContainer.instance.playerData.Gold += reward;
			if (reward != 0)
			{
				StartCoroutine(cr_MoneyTick());
			}
		}
		DataContainer.instance.SaveData.Save();
	}
	
	/// <summary>
	/// time grows by 0.01 each frame, not by the frame's duration, so the count-up lasts about 100
	/// frames. With a reward of 50, the label climbs from 50 toward 100, and the last line sets
	/// exactly 100.
	/// </summary>
	IEnumerator cr_MoneyTick()
	{
		float time = 0f;
		int display_money = reward;
		while (time < money_anim_time)
		{
			float frame_normalized = time / money_anim_time;
			display_money = reward + (int)(reward * frame_normalized);
			RewardLabel.text = display_money.ToString();
			time += 0.01f;
			yield return null;
		}
		RewardLabel.text = (reward * 2).ToString();
	}
	
	
	
	internal override void OnDisable()
	{
		base.OnDisable();
		MIBEVO_Show.IncentivizedComplited -= GiveReward;
	}

	/// <summary>
	/// Best times are stored per map and indexed by mission, not by car category.
	/// </summary>
	private float GetBestTime()
	{
		return DataContainer.instance.playerData.mapsData.maps.First(x => x.mapType == DataContainer.instance.playerData.CurrentMap)
			.bestTimeStorage[DataContainer.instance.playerData.CurrentMission];
	}
	private void SetBestTime(float t)
	{
		DataContainer.instance.playerData.mapsData.maps.First(x => x.mapType == DataContainer.instance.playerData.CurrentMap)
			.bestTimeStorage[DataContainer.instance.playerData.CurrentMission] = t;
	}
}

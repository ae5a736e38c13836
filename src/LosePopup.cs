/*
 * Shows the result screen after a lost mission and pays its reward as soon as the screen is
 * enabled. OnEnable picks the time-mode or rivals container by game mode, fills the time, place
 * and reward labels, adds the reward to gold and saves. It then offers a double-reward button when
 * an incentivized ad is available. Finishing that ad calls GiveReward, which pays the same amount
 * again and animates the label from the base value to double. GiveReward removes itself on
 * completion and OnDisable removes it too, so each enable pays the bonus at most once.
 */
using System;
using System.Collections;
using System.Timers;
using UnityEngine;
using UnityEngine.UI;

public class LosePopup : PopupPanel
{
    [Header("Общее")]
    public Button restartButton;
    public Button menuButton;
    public Text rewardLabel;

    [Header("Контейнеры для разных режимов")]
    public GameObject timeModeContainer;
    public GameObject rivalModeContainer;

    [Header("Режим на время")]
    public Text curTimeTime;

    [Header("Режим с ботами")]
    public Text curTimeRivals;
    public Text place;
    [Header("Дабл ревард")]

    public Button doubleRewardButton;
    private bool rewardClicked = false;
    private int reward = 0;

    private void Start()
    {
        restartButton.onClick.AddListener(() => GameManager.Instance.RestartMission());
        menuButton.onClick.AddListener(() => GameManager.Instance.ToMenu());
    }

    float money_anim_time = 1f;

    internal override void OnEnable()
    {
        base.OnEnable();

        if (DataContainer.instance.playerData.CurrentGameMode == GameMode.Time)
        {
            timeModeContainer.SetActive(true);
            curTimeTime.text = TimeModeManager.FormatTime(MissionManager.Instance.currentMission.timeLimit - TimeModeManager.Instance.Timer);
            rewardLabel.text = (StaticData.GetTimeModeReward(DataContainer.instance.playerData.CurrentMission, false)).ToString();
            DataContainer.instance.playerData.Gold += StaticData.GetTimeModeReward(DataContainer.instance.playerData.CurrentMission, false);

            // A loss pays the loss amount; the doubled-reward path pays it a second time, so the
            // total becomes twice the base.
            reward = (int)StaticData.GetTimeModeReward(DataContainer.instance.playerData.CurrentMission, false);
        }
        else
        {
            rivalModeContainer.SetActive(true);
            curTimeRivals.text = TimeModeManager.FormatTime(RivalsModeManager.Instance.Timer);
            place.text = RivalsModeManager.Instance.ourPlace.ToString();
            rewardLabel.text = (StaticData.GetRivalModeReward(DataContainer.instance.playerData.CurrentMission, RivalsModeManager.Instance.ourPlace)).ToString();
            DataContainer.instance.playerData.Gold += StaticData.GetRivalModeReward(DataContainer.instance.playerData.CurrentMission, RivalsModeManager.Instance.ourPlace);

            reward = (int)StaticData.GetRivalModeReward(DataContainer.instance.playerData.CurrentMission, RivalsModeManager.Instance.ourPlace);
        }

        rewardClicked = false;
        doubleRewardButton.gameObject.SetActive(true);
        // OnEnable runs on every opening, so old listeners are cleared before the new one is
        // added; otherwise one click would request several ads.
        doubleRewardButton.onClick.RemoveAllListeners();
        doubleRewardButton.gameObject.SetActive(GMHZ_Show.IncentivizedAvailable);

        GMHZ_Show.IncentivizedComplited+=GiveReward;
        doubleRewardButton.onClick.AddListener(() => {
            rewardClicked = true;
            GMHZ_Show.Instance.ShowIncentivized();
            doubleRewardButton.gameObject.SetActive(false);
        });
        
        DataContainer.instance.SaveData.Save();
    }

    [ContextMenu("Double reward")]
    private void GiveReward()
    {
        GMHZ_Show.IncentivizedComplited -= GiveReward;
        DataContainer.instance.playerData.Gold += reward;
        if(reward!=0)
            StartCoroutine(cr_MoneyTick());
        DataContainer.instance.SaveData.Save();
    }

    private IEnumerator cr_MoneyTick()
    {
        var curTime = 0f;
        int gold = reward;

        // curTime grows by 0.01 per frame instead of by Time.deltaTime, so the count takes about
        // 100 frames and still runs while PopupPanel holds timeScale at 0. With a reward of 150,
        // the frame at t=0.5 shows 150+75=225.
        while (curTime < money_anim_time)
        {
            var t = curTime / money_anim_time;

            gold = reward + (int)(reward * t);

            rewardLabel.text = gold.ToString();

            curTime += 0.01f;

            yield return null;
        }
        // The loop stops with t just under 1, and the integer cast truncates, so this final set
        // makes the label end exactly on double, for example 300 for 150.
        rewardLabel.text = (reward * 2).ToString();
        
    }

    internal override void OnDisable()
    {
        base.OnDisable();
        GMHZ_Show.IncentivizedComplited -= GiveReward;
    }
}

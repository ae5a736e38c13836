/*
 * Runs a daily login reward whose state (last claim date, streak day 1 to 7, claimed flag) lives
 * in PlayerPrefsEx keys, so it persists between sessions. Awake fixes `now` to today's midnight
 * before Start calls CheckAndShow. CheckAndShow uses CheckDailyReward to decide availability, and
 * ApplyReward pays the current day's amount, advances the streak and stamps the date. A separate
 * rewarded-ad button hooks GiveAdditionalDailyReward to the ad-completion event for a flat
 * 1000-gold bonus.
 */
using System;
using VALRABEX.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VALRABEX.Plugins.DailyReward
{
    public class DailyRewardScript : MonoBehaviour
    {

		public bool showDebugPanel;

		public DailyRewardUIHandler dailyRewardUIHandler;

		/// <summary>
		/// Static, so every instance shares the value last computed by CheckDailyReward.
		/// </summary>
		public static bool isDailyRewardAvailable;

		/// <summary>
		/// Holds a midnight value, as does every stored claim date, so date differences come out in
		/// whole days: a Monday claim checked on Tuesday gives exactly 1.0.
		/// </summary>
		public DateTime now;

		private DateTime NextClaimDay;

        [SerializeField] private Button _additionalRewardButton;
        [SerializeField] private Image __additionalRewardImage;
        [SerializeField] private Text _additionalRewardLabel;

        public bool showAtStart = true;

        public int[] dailyRewardWeek = new int[7]
        {
            100, 200, 300, 400, 500, 600, 700
        };

        public int[] additionalDailyRewardWeek = new int[7]
        {
            100, 200, 300, 400, 500, 600, 700
        };


        public int money
		{
			get
			{
				return PlayerPrefsEx.GetInt("money", 0);
            }
			set
			{
				PlayerPrefsEx.SetInt("money", value);
			}
		}

		public static DateTime lastDailyReward
		{
			get
			{
				// With no saved key this defaults to today, so a first run sees a zero-day gap.
				return PlayerPrefsEx.GetDateTime("CheckDailyReward", DateTime.Today);
			}
			set
			{
				PlayerPrefsEx.SetDateTime("CheckDailyReward", value);
			}
		}

		public static DateTime nextDailyReward
		{
			get
			{
				return lastDailyReward.AddDays(1.0);
			}
		}

		public static DateTime nextCountdownStart
		{
			get
			{
				return PlayerPrefsEx.GetDateTime("nextCountdownStart", DateTime.Now);
			}
			set
			{
				PlayerPrefsEx.SetDateTime("nextCountdownStart", value);
			}
		}

		public static int rewardDaysCount
		{
			get
			{
				int result = PlayerPrefsEx.GetInt("CheckDailyRewardDays", 1);
				// After day 7, ApplyReward stores 8, and this getter reads it back as 1,
				// restarting the week.
				if (result > 7)
				{
					result = 1;
					return result;
				}
				return result;
			}
			set
			{
				PlayerPrefsEx.SetInt("CheckDailyRewardDays", value);
			}
		}

        public static bool isDailyRewardClaimed
        {
            get
            {
                return PlayerPrefsEx.GetBool("IsDailyRewardClaimed", false);
            }
            set
            {
                PlayerPrefsEx.SetBool("IsDailyRewardClaimed", value);
			}
		}


        private static DailyRewardScript _instance;

        /// <summary>
        /// Lazily found and cached on first access; it stays null if no such component exists in
        /// the scene.
        /// </summary>
        public static DailyRewardScript instance
        {
            get
            {
				if (_instance == null)
				{
					_instance = FindObjectOfType<DailyRewardScript>();
				}
				return _instance;
            }
        }

        public Button AdditionalRewardButton
        {
            get => _additionalRewardButton;
            set => _additionalRewardButton = value;
        }

        private bool block = false;

        private void Awake()
		{
            now = DateTime.Today;
			if (dailyRewardUIHandler != null)
			{
				// Assigned in Awake so the static handler is set before Start uses it through
				// CheckAndShow.
				DailyRewardUIHandler.instance = dailyRewardUIHandler;
			}
		}

		private void Start()
		{

			if (showAtStart)
			{
				CheckAndShow();
			}

			// Both conditions are needed, so release builds never show the panel.
			if (Debug.isDebugBuild && showDebugPanel)
			{
				DailyRewardUIHandler.instance.debugPanel.SetActive(true);
			}

            _additionalRewardButton.onClick.AddListener(AdditionalRewardButtonHandler);
        }

        /// <summary>
        /// The extra reward subscribes when its own ad is shown and unsubscribes once paid or in
        /// OnDisable, so other finished rewarded videos grant no gold here.
        /// </summary>
        private void OnEnable()
        {
            Debug.Log("DAILY REWARD ENABLE ");
        }

        private void OnDisable()
        {
			Debug.Log("DAILY REWARD DISABLE ");
			// Drops any pending bonus subscription so a video finishing after this object is
			// disabled pays nothing.
			GMHZ_Show.IncentivizedComplited -= GiveAdditionalDailyReward;
        }

        public void CheckAndShow()
		{
            if (CheckDailyReward())
				{
				DailyRewardUIHandler.instance.SetActive(true);
				DailyRewardUIHandler.instance.UpdateUI(rewardDaysCount);
			}
		}

		public bool CheckDailyReward()
		{
			DateTime dateTime = lastDailyReward;

			TimeSpan timeSpan = now - dateTime;
			int num = rewardDaysCount;
			// A one-day gap after a claim opens the next streak day and clears the flag so it can
			// be claimed.
			if (timeSpan.TotalDays == 1.0 && isDailyRewardClaimed)
			{
				isDailyRewardAvailable = true;

				isDailyRewardClaimed = false;
			}
			else if (timeSpan.TotalDays <= 0.0)
			{
				if (!isDailyRewardClaimed)
				{
					isDailyRewardAvailable = true;
				}
				else
				{
					isDailyRewardAvailable = false;
				}
			}
			else
			{
				// Any other gap, such as two or more days, resets the streak to day 1.
				num = (rewardDaysCount = 1);
				isDailyRewardAvailable = true;
			}
			// On streak day 1, a plain PlayerPrefs counter below 2 withholds the reward and is
			// written back as 0.
			if (num == 1 && PlayerPrefs.GetInt("forDailyReward", 0) < 2)
			{
				PlayerPrefs.SetInt("forDailyReward", 0);
				isDailyRewardAvailable = false;
			}
			return isDailyRewardAvailable;
		}

		public void ApplyReward()
		{
			int i = rewardDaysCount;
			Debug.Log("APLY REWARD");
			if (CheckDailyReward())
			{
				
				AddMoney(GetRewardCount(i));

				i++;
				// Stores midnight, which keeps the exact 1.0-day test in CheckDailyReward working
				// the next day.
				lastDailyReward = now;
				rewardDaysCount = i;
				isDailyRewardClaimed = true;
			}
		}

		public void AddMoney(int count)
		{
			// Gold goes to two stores, the "money" pref and playerData.Gold, and the player data
			// is then saved.
			money += count;
			DataContainer.instance.playerData.Gold += count;
			MenuManager.Instance.UpdateGoldLabels();
			DataContainer.instance.SaveData.Save();
			Debug.Log("Добавлено " + count + " монет");

        }



		public int GetRewardCount(int day)
		{
			// Clamping keeps out-of-range days valid: day 8 maps to index 6 (700) and day 0 to
			// index 0 (100).
			return dailyRewardWeek[Mathf.Clamp(day - 1, 0, dailyRewardWeek.Length - 1)];
		}

		public static bool IsRewardAvailable()
		{
			// Uses the live clock against the last claim plus one day, not the midnight `now`
			// field.
			return GetTimeToReward().TotalSeconds <= 0.0;
		}

		public static bool IsCountingDown()
		{
			// With no saved countdown start, the default is the current time, so the second test
			// passes at once.
			return GetTimeToReward().TotalSeconds > 0.0 && GetTimeToCountdown().TotalSeconds <= 0.0;
		}

		public static TimeSpan GetTimeToReward()
		{
			return nextDailyReward.Subtract(DateTime.Now);
		}

		public static TimeSpan GetTimeToCountdown()
		{
			return nextCountdownStart.Subtract(DateTime.Now);
		}

		[ContextMenu("GIVE ADD REwARD")]
		public void GiveAdditionalDailyReward()
		{
            // Unsubscribing first means one ad completion pays only once.
            GMHZ_Show.IncentivizedComplited -= GiveAdditionalDailyReward;
            _additionalRewardButton.gameObject.SetActive(false);
            _additionalRewardButton.interactable = false;
            __additionalRewardImage.enabled = false;
            _additionalRewardLabel.enabled = false;
            Debug.Log("GiveAdditionalDailyReward");
			// A flat 1000 goes to playerData.Gold only; the "money" pref is left unchanged.
			DataContainer.instance.playerData.Gold += 1000f;
			MenuManager.Instance.UpdateGoldLabels();
			DataContainer.instance.SaveData.Save();
        }


		private void Update()
		{
            // Runs every frame, so these flags follow ad availability and overwrite the values set
            // by the button handler on the next frame.
            bool isAvailable = GMHZ_Show.IncentivizedAvailable;
            _additionalRewardButton.interactable = isAvailable;
            __additionalRewardImage.enabled = isAvailable;
            _additionalRewardLabel.enabled = isAvailable;
        }

		private void AdditionalRewardButtonHandler()
		{
			if(block == false)
			{
                // Subscribes before showing the ad so its completion event reaches the handler.
                GMHZ_Show.IncentivizedComplited += GiveAdditionalDailyReward;
                GMHZ_Show.Instance.ShowIncentivized();
                _additionalRewardButton.interactable = false;
                __additionalRewardImage.enabled = false;
                _additionalRewardLabel.enabled = false;
			}
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

namespace VALRABEX.Plugins.DailyReward
{
    /// <summary>
    /// Daily reward panel: the week's rewards and a mark on the current day.
    /// </summary>
    public class DailyRewardUIHandler : MonoBehaviour
    {
        public static DailyRewardUIHandler instance { get; set; }

        public GameObject panel;

        public GameObject debugPanel;

        public Text[] dayRewardLabels;

        public GameObject[] dayMarks;

        public void SetActive(bool active)
        {
            panel.SetActive(active);
        }

        /// <summary>
        /// day is 1-based, so day 1 marks the first entry.
        /// </summary>
        public void UpdateUI(int day)
        {
            for (int i = 0; i < dayRewardLabels.Length; i++)
            {
                dayRewardLabels[i].text = DailyRewardScript.instance.dailyRewardWeek[i].ToString();
            }

            for (int i = 0; i < dayMarks.Length; i++)
            {
                dayMarks[i].SetActive(i == day - 1);
            }
        }
    }
}

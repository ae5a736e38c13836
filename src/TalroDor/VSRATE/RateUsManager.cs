/*
 * Each static method works through self, the instance set by the latest Awake, so a RateUsManager
 * must have woken before any static call. Showing, hiding and the visibility check all go through
 * rateUsWindow's active flag.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
    /// <summary>
    /// Shows and hides the rating window and opens the store page or the feedback e-mail from
    /// RateUsData.
    /// </summary>
    public class RateUsManager : MonoBehaviour
    {
        public static RateUsManager self;

        public RateUsData rateUsData;

        public GameObject rateUsWindow;

        private void Awake()
        {
            self = this;
        }

        public void ShowForcedRateUsMessage(bool show)
        {
            rateUsWindow.SetActive(show);
        }

        public static void ShowRateUs(bool show)
        {
            self.ShowForcedRateUsMessage(show);
        }

        public static bool RateUsIsVisible()
        {
            // activeSelf is the window's own flag, so this reports true even when a parent object
            // is inactive.
            return self.rateUsWindow.activeSelf;
        }

        public static void HideRateUsWindows()
        {
            self.ShowForcedRateUsMessage(false);
        }

        public static void OpenRateUsURL()
        {
            Application.OpenURL("market://details?id=" + self.rateUsData.Get_Bundle_ID_Android());
        }

        public static void SendEmail()
        {
            Application.OpenURL("mailto:" + self.rateUsData.Get_E_Mail() + "?subject=Feedback");
        }
    }
}

// Stand-in for the ad service wrapper (GMHZ_Show, also reached as MIBEVO_Show): rewarded
// ("incentivized") ads and interstitials. No ad network: a rewarded ad, when available,
// completes as soon as it is shown; an interstitial only prints that it showed.
using System;
using UnityEngine;

/// <summary>
/// The ad wrapper: shows rewarded and interstitial ads and reports how a rewarded ad ended.
/// </summary>
public class GMHZ_Show
{
    private static GMHZ_Show _instance;

    /// <summary>The one wrapper, created on first use.</summary>
    public static GMHZ_Show Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GMHZ_Show();
            }
            return _instance;
        }
    }

    /// <summary>Whether a rewarded ad can be shown; true unless a test or the host turns it off.</summary>
    public static bool IncentivizedAvailable { get; set; } = true;

    /// <summary>Raised when a rewarded ad was watched to the end.</summary>
    public static event Action IncentivizedComplited;

    /// <summary>Raised when a rewarded ad could not be shown or was not watched to the end.</summary>
    public static event Action IncentivizedIncomplited;

    protected GMHZ_Show()
    {
    }

    /// <summary>
    /// Shows a rewarded ad: when one is available it completes at once (IncentivizedComplited),
    /// otherwise IncentivizedIncomplited is raised.
    /// </summary>
    public void ShowIncentivized()
    {
        if (IncentivizedAvailable)
        {
            Debug.Log("Rewarded ad shown and completed");
            Action handler = IncentivizedComplited;
            if (handler != null)
            {
                handler();
            }
        }
        else
        {
            Debug.Log("Rewarded ad not available");
            Action handler = IncentivizedIncomplited;
            if (handler != null)
            {
                handler();
            }
        }
    }

    /// <summary>Shows an interstitial ad, which here only prints that it showed.</summary>
    public void ShowNow()
    {
        Debug.Log("Interstitial ad shown");
    }
}

/// <summary>
/// The same ad wrapper under its second name: its static members are GMHZ_Show's.
/// </summary>
public class MIBEVO_Show : GMHZ_Show
{
    private MIBEVO_Show()
    {
    }
}

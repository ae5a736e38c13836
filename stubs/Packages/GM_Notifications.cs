// Stand-in for the local notification service wrapper (GM_Notifications): scheduling a device
// notification. No device here: it prints what it would schedule.
using UnityEngine;

/// <summary>
/// Schedules local notifications.
/// </summary>
public class GM_Notifications
{
    private static GM_Notifications _instance;

    /// <summary>The one wrapper, created on first use.</summary>
    public static GM_Notifications instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GM_Notifications();
            }
            return _instance;
        }
    }

    /// <summary>Prints the notification it would schedule delaySeconds from now.</summary>
    public void SendNotification(string title, string message, int delaySeconds)
    {
        Debug.Log("Notification scheduled in " + delaySeconds + " s: title \"" + title + "\", message \"" + message + "\"");
    }
}

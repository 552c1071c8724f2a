/*
 * Sets up push and local notifications at startup and rewards players who come back through them.
 * Start registers the push handler, asks for the launch notification id and then reschedules a
 * single reminder; OnNotificationIdLoaded and HandleNotification grant gears.
 */
using UnityEngine;
using System.Collections.Generic;

public class InitNotifications : MonoBehaviour
{
    // Use this for initialization

    void Start()
    {
		OneSignal.Init("YOUR_ONESIGNAL_APP_ID" , "YOUR_ONESIGNAL_APP_ID", HandleNotification);
        SA_Singleton<AndroidNotificationManager>.Instance.OnNotificationIdLoaded += OnNotificationIdLoaded;
        SA_Singleton<AndroidNotificationManager>.Instance.LocadAppLaunchNotificationId();
        ScheduleNotification();
    }

    void ScheduleNotification()
    {
        // Cancelling first leaves only one reminder pending; its id is then saved under
        // FreeCharacterNotification.
        SA_Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();

        int notificationID;
        // Debug builds schedule the same reminder with a delay of 20 instead of 172800.
        if (!Debug.isDebugBuild)
        {
            notificationID = SA_Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification("Nitro Dash", "You haven't played Nitro Dash in a while, come back to get some free gears!", 172800);
        }
        else
        {
            notificationID = SA_Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification("Nitro Dash", "You haven't played Nitro Dash in a while, come back to get some free gears!", 20);
        }
        PlayerPrefs.SetInt("FreeCharacterNotification", notificationID);

    }
        
    /// <summary>
    /// Static, so the launch bonus is granted at most once while the app keeps running.
    /// </summary>
    public static bool usedNotification = false;
    /// <summary>
    /// Set with the launch-notification bonus; the next character roll is free.
    /// </summary>
    public static bool getFreeCharacter = false;
    void OnNotificationIdLoaded(int id)
    {
        if (usedNotification)
            return;

        // Any id of 0 or more grants 100 gears and marks the next character roll as free.
        if (id > -1)
        {
            Upgrades.instance.AddGearsWithAnimation(100);
            usedNotification = true;
            getFreeCharacter = true;
        }        
    }

    static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        // Only payloads with a gears entry grant anything; other notifications change nothing.
        if (additionalData != null && additionalData.ContainsKey("gears"))
        {
            // A payload parsed from JSON holds its numbers as long or double, so the value is converted.
            Upgrades.instance.AddGearsWithAnimation(System.Convert.ToInt32(additionalData["gears"]));
        }
    }

}

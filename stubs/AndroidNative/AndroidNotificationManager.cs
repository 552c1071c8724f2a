// Stand-in for the Android Native plugin's AndroidNotificationManager: keeps scheduled local notifications and a launch id.
using System;
using System.Collections.Generic;

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
    public class Scheduled // stand-in only
    {
        public int id;
        public int seconds;
    }

    static int launchNotificationId = -1;
    int lastId;

    public event Action<int> OnNotificationIdLoaded;
    public readonly List<Scheduled> scheduled = new List<Scheduled>(); // stand-in only

    // Answers the id of the notification the app was opened from, -1 when none.
    public void LocadAppLaunchNotificationId()
    {
        OnNotificationIdLoaded?.Invoke(launchNotificationId);
    }

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        scheduled.Add(new Scheduled { id = ++lastId, seconds = seconds });
        return lastId;
    }

    public void CancelAllLocalNotifications() { scheduled.Clear(); }

    // Test controls.
    public static void SetLaunchNotificationId(int id) { launchNotificationId = id; }

    public static void Reset()
    {
        launchNotificationId = -1;
        DropInstance();
    }
}

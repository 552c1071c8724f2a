// Stand-in for the OneSignal push SDK: remembers the app id and hands test-delivered notifications to the handler.
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    static NotificationReceived handler;
    static readonly List<System.Action> pending = new List<System.Action>();

    public static string AppId { get; private set; } // stand-in only

    // Notifications delivered before Init wait for it, as an opened notification does.
    public static void Init(string appId, string googleProjectNumber, NotificationReceived notificationDelegate)
    {
        AppId = appId;
        handler = notificationDelegate;
        var due = pending.ToArray();
        pending.Clear();
        foreach (var deliver in due) deliver();
    }

    // Test controls.
    public static void DeliverNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        if (handler != null) handler(message, additionalData, isActive);
        else pending.Add(() => DeliverNotification(message, additionalData, isActive));
    }

    public static void Reset()
    {
        AppId = null;
        handler = null;
        pending.Clear();
    }
}

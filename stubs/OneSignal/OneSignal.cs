// Stand-in for the OneSignal push SDK: hands test-delivered notifications to the handler.
using System;
using System.Collections.Generic;

public static class OneSignal
{
    static Action<string, Dictionary<string, object>, bool> handler;
    static readonly List<Action> pending = new List<Action>();

    // Notifications delivered before Init wait for it, as an opened notification does.
    public static void Init(string appId, string googleProjectNumber, Action<string, Dictionary<string, object>, bool> notificationDelegate)
    {
        handler = notificationDelegate;
        foreach (var deliver in pending) deliver();
        pending.Clear();
    }

    // Test controls.
    public static void DeliverNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        if (handler != null) handler(message, additionalData, isActive);
        else pending.Add(() => handler(message, additionalData, isActive));
    }

    public static void Reset()
    {
        handler = null;
        pending.Clear();
    }
}

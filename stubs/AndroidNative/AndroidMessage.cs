// Stand-in for the Android Native plugin's AndroidMessage popup: remembers what it was asked to show.
using System.Collections.Generic;

public class AndroidMessage
{
    public static readonly List<AndroidMessage> Shown = new List<AndroidMessage>(); // stand-in only

    public string title { get; private set; }
    public string message { get; private set; }

    public static AndroidMessage Create(string title, string message)
    {
        var popup = new AndroidMessage { title = title, message = message };
        Shown.Add(popup);
        return popup;
    }
}

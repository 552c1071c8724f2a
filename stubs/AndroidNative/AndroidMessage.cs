// Stand-in for the Android Native plugin's AndroidMessage popup: remembers what it was asked to show.
using System.Collections.Generic;

public class AndroidMessage
{
    public static readonly List<AndroidMessage> Shown = new List<AndroidMessage>(); // stand-in only

    public string title { get; private set; }

    public static void Create(string title, string message) { Shown.Add(new AndroidMessage { title = title }); }
}

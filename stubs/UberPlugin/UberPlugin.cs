// Stand-in for the native share plugin UberPlugin: remembers what was last shared.
using UnityEngine;

public class UberPlugin
{
    public static readonly UberPlugin instance = new UberPlugin();

    // Stand-in only.
    public int ShareCount { get; private set; }
    public string LastTitle { get; private set; }
    public string LastText { get; private set; }
    public Texture2D LastImage { get; private set; }

    public void ShareImage(string title, string text, Texture2D image)
    {
        ShareCount++;
        LastTitle = title;
        LastText = text;
        LastImage = image;
    }

    // Test control.
    public void Reset()
    {
        ShareCount = 0;
        LastTitle = LastText = null;
        LastImage = null;
    }
}

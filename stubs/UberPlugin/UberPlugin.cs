// Stand-in for the native share plugin UberPlugin: remembers what was last shared.
using UnityEngine;

public class UberPlugin
{
    public static readonly UberPlugin instance = new UberPlugin();

    // Stand-in only.
    public string LastText { get; private set; }
    public Texture2D LastImage { get; private set; }

    public void ShareImage(string title, string text, Texture2D image)
    {
        LastText = text;
        LastImage = image;
    }

    // Test control.
    public void Reset()
    {
        LastText = null;
        LastImage = null;
    }
}

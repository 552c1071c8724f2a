// The sign-in scene (SocialAuth) and the platform services' objects in the menus and the run.
using UnityEngine;

public static partial class Scenes
{
    static void SocialAuth()
    {
        Wake();
    }
}

// The tutorial scene (Checkmark's otherScene).
using UnityEngine;

public static partial class Scenes
{
    static void TutorialScene()
    {
        Wake();
    }
}

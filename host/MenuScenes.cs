// The menu scenes: MainMenu and CharacterSelectionScreen.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // What the progress and platform parts add to the menu and the run (TutorialScene.cs, PlatformScenes.cs).
    static partial void MainMenuProgress(Transform canvas);
    static partial void MainMenuPlatform(Transform canvas);
    static partial void MainScenePlatform(Transform canvas);

    static void MainMenu()
    {
        GameObject canvas = Obj("Canvas");
        canvas.AddComponent<RectTransform>();
        Add<Canvas>(canvas);
        MainMenuProgress(canvas.transform);
        MainMenuPlatform(canvas.transform);
        Wake();
    }

    static void CharacterSelectionScreen()
    {
        Wake();
    }
}

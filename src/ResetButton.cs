/*
 * Clears the reset flag, saves upgrades, then reloads the current scene.
 */
using UnityEngine;

public class ResetButton : MonoBehaviour
{
    public void ResetApplication()
    {
        ResetContainer.hasReset = false;
        Upgrades.instance.SaveUpgrades();
        Application.LoadLevel(Application.loadedLevel);
    }
}

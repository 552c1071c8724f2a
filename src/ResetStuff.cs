/*
 * Restores normal time scale and the default 0.02 s physics step.
 */
using UnityEngine;

public class ResetStuff : MonoBehaviour {

    private void Awake()
    {
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f * Time.timeScale;
    }
}

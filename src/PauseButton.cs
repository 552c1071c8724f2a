/*
 * Swaps between the play and pause canvases and forwards the call to NewPauseManager. Pausing
 * happens only when canPause allows it, while unpausing always happens.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {

    [SerializeField]
    GameObject pauseCanvas;

    [SerializeField]
    GameObject playCanvas;

    public void Pause()
    {
        if (NewPauseManager.instance.canPause)
        {
            playCanvas.SetActive(false);
            pauseCanvas.SetActive(true);
            NewPauseManager.instance.Pause();
        }
    }

    public void UnPause()
    {
        playCanvas.SetActive(true);
        pauseCanvas.SetActive(false);
        NewPauseManager.instance.UnPause();
    }
}

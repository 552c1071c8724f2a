/*
 * Starts a game from the menu and asks for a control scheme once. Clicked plays at once if a
 * choice is stored; otherwise it swaps to the choice canvas. ClickSteeringChoice stores the choice
 * and the flag, then plays. Play notifies this object and its children, marks a game as played and
 * fades to the main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class TapToPlay : MonoBehaviour {

    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private Canvas canvasChoose;

    private void Play()
    {
        // DontRequireReceiver stops Unity from logging an error when nothing in the hierarchy
        // handles StartingGame.
        gameObject.BroadcastMessage("StartingGame", SendMessageOptions.DontRequireReceiver);
        // NewGameAd waits for this mark, so it stays off until a game was played.
        PlayerPrefs.SetInt("PlayedGame", 1);
        TransitionFade.FadeAndLoadScene("MainScene");
    }

    public void Clicked()
    {
        if(SecurePlayerPrefs.GetBool("HasChooseControls", false))
        {
            Debug.Log("play");
            Play();
        }
        else
        {
            canvas.gameObject.SetActive(false);
            canvasChoose.gameObject.SetActive(true);
        }
    }

    public void ClickSteeringChoice(bool onScreenControls)
    {
        if (onScreenControls)
        {
            // 1 means on-screen controls and 0 means none. This goes to plain PlayerPrefs, while
            // the has-chosen flag goes to SecurePlayerPrefs.
            PlayerPrefs.SetInt("OnScreenControls", 1);
            SecurePlayerPrefs.SetBool("HasChooseControls", true);
            Play();
        }
        else
        {
            PlayerPrefs.SetInt("OnScreenControls", 0);
            SecurePlayerPrefs.SetBool("HasChooseControls", true);
            Play();
        }
    }

    /// <summary>
    /// Returns true when the canvas's GraphicRaycaster hits any graphic at the screen point. The
    /// canvas object must have a GraphicRaycaster.
    /// </summary>
    private bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
    {
        // the ray cast appears to require only eventData.position.
        PointerEventData eventDataCurrentPosition = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = screenPosition;

        GraphicRaycaster uiRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();
        List<RaycastResult> results = new List<RaycastResult>();
        uiRaycaster.Raycast(eventDataCurrentPosition, results);

        return results.Count > 0;
    }
	
}

/*
 * Pages through tip images and saves the current page under Tutorial, so it resumes where it left
 * off. Outside the main menu, Start shows the dismiss button and pauses the game, and a stored
 * dismiss state of 2 closes it at once. Dismissing destroys the object in game scenes and only
 * hides it in the menu. It then reinitialises the pause manager and the popin animation if they
 * exist.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {

    [SerializeField]
    private Image img;
    [SerializeField]
    private List<Sprite> tips;
    [SerializeField]
    private AnimationPopin animationPopin;
    [SerializeField]
    private GameObject DismissButton;
    [SerializeField]
    private GameObject regular;

    private int value;
    private int dismissable;

    public static Tutorial instance;
    public int currentStage;

    void Awake () {
        instance = this;
    }

	// Use this for initialization
	void Start () {
        value = PlayerPrefs.GetInt("Tutorial", 0);
        // A saved page at or past the end restarts at 0. For example, page 5 with five tips
        // becomes 0.
        if (value >= tips.Count)
        {
            PlayerPrefs.SetInt("Tutorial", 0);
            value = 0;
        }

        // In this class, 2 is written only by Disable and 1 only by EndOfTutorial.
        if(PlayerPrefs.GetInt("TutorialIsDismissable",0 ) == 2 && Application.loadedLevelName != "MainMenu")
        {
            DismissClick();
        }
        if(Application.loadedLevelName != "MainMenu")
        {
            SetDismissable();

            if(NewPauseManager.instance != null)
            {
                NewPauseManager.instance.Pause();
            }
        }

        img.sprite = tips[value];
        PlayerPrefs.SetInt("Tutorial", value);
	}
	
	
	/// <summary>
	/// The page resets to 0 for the next start, but the image keeps showing the last tip. Only game
	/// scenes record state 1 and reveal the dismiss button.
	/// </summary>
	public void EndOfTutorial()
    {
        if (Application.loadedLevelName != "MainMenu")
        {
            PlayerPrefs.SetInt("TutorialIsDismissable", 1);
        }
        PlayerPrefs.SetInt("Tutorial", 0);
        value = 0;
        if (Application.loadedLevelName != "MainMenu")
        {
            SetDismissable();
        }
    }

    private void SetDismissable()
    {
        DismissButton.SetActive(true);
        regular.SetActive(false);
    }
    
    public void DismissClick()
    {
        if(Application.loadedLevelName != "MainMenu")
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
        
        if (NewPauseManager.instance)
        {
            NewPauseManager.instance.Initialize();
        }
        if (animationPopin)
        {
            animationPopin.Initialize();
        }
    }

    public void Disable()
    {
        // State 2 makes Start dismiss the tutorial immediately in later game scenes.
        PlayerPrefs.SetInt("TutorialIsDismissable", 2);
        DismissClick();
    }

    public void ClickLeft()
    {
        if(value > 0)
        {
            value--;
            img.sprite = tips[value];
            PlayerPrefs.SetInt("Tutorial", value);
        }
        else if(value == 0)
        {
            // Going left from the first tip wraps to the last one.
            value = tips.Count - 1;
            img.sprite = tips[value];
            PlayerPrefs.SetInt("Tutorial", value);
        }
    }

    public void ClickRight()
    {
        // Going right on the last tip ends the tutorial instead of wrapping.
        if(value == tips.Count - 1)
        {
            EndOfTutorial();
        }
        else if (value < tips.Count - 1)
        {
            value++;
            img.sprite = tips[value];
            PlayerPrefs.SetInt("Tutorial", value);
        }
    }
}

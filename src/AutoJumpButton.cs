/*
 * A button that calls the character's auto-jump when clicked. It keeps its button, image and
 * cooldown state in static fields so other code can read them. The Cooldown coroutine disables and
 * darkens the button and shows a five-second countdown on the text. It then restores the button
 * and clears onCooldown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AutoJumpButton : MonoBehaviour {

    private int clicks;
    public static bool onCooldown;
    [SerializeField]
    private Text text;
    [SerializeField]
    private Sprite highlightSprite;
    private Sprite defaultSprite;
    public static bool blinking;
    private Image image;
    /// <summary>
    /// Start overwrites this with the most recently started instance.
    /// </summary>
    public static Button button = null;

	// Use this for initialization
	void Start () {
        blinking = false;
        button = GetComponent<Button>();
        image = GetComponent<Image>();
        defaultSprite = image.sprite;
	}

    private void Reset()
    {
        button.interactable = true;
        text.text = string.Empty;
        GetComponent<Image>().color = Color.white;
        onCooldown = false;
    }

    IEnumerator Cooldown()
    {
        onCooldown = true;
        button.interactable = false;
        GetComponent<Image>().color = Color.black;
        Invoke("Reset", 5f);
        yield return StartCoroutine(WaitForRealSeconds(5f));
        text.text = string.Empty;
        GetComponent<Image>().color = Color.white;
        button.interactable = true;
        onCooldown = false;
        clicks = 0;
    }

    /// <summary>
    /// Measures with realtimeSinceStartup, so the countdown keeps running when Time.timeScale is 0.
    /// </summary>
    IEnumerator WaitForRealSeconds(float delay)
    {
        float start = Time.realtimeSinceStartup;
        int count = 0;
        while (Time.realtimeSinceStartup < start + delay)
        {
            // This shows the remaining seconds rounded up. For example, 1.2 s into a 5 s delay
            // leaves 3.8, which displays as 4.
            count = Mathf.CeilToInt(delay - (Time.realtimeSinceStartup - start));
            text.text = count.ToString();
            yield return null;
        }
    }

    private void Detract()
    {
        if (clicks > 0)
            clicks--;
    }
	
	public void OnClick()
    {
        Character.instance.AutoJump();
    }
}

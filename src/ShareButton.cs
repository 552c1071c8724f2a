/*
 * Counts starts of this screen in PlayerPrefs and, from the fifth start on, offers a one-time
 * share reward if it was never claimed. Start also fetches replacement share text from the web and
 * keeps the built-in text on an error or an empty reply. Clicked shares the image and text. If the
 * reward is pending, Clicked records it, hides its marker and grants 50 gears 1.5 s later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShareButton : MonoBehaviour {

    public Texture2D image;
    public string text = "Check out Nitro Dash! A unique combination of racing, jumping and hijacking in one action game. Download now at http://nitrodash.example";
    private bool reward;

    [SerializeField]
    private GameObject objectToEnable;

	// Use this for initialization
	void Start () {
        int count = PlayerPrefs.GetInt("shareCounter", 0);
        // The count is read before the increment below: starts one to four see 0 to 3, and the
        // fifth start sees 4 and qualifies.
        if(count > 3 && !PlayerPrefs.HasKey("shareReward") && objectToEnable != null)
        {
            reward = true;
            objectToEnable.SetActive(true);
        }
        PlayerPrefs.SetInt("shareCounter", count + 1);
        StartCoroutine(FetchText());
	}

    private IEnumerator FetchText()
    {
        var www = new WWW("http://studio.example/nitrodashsharingtext.txt");
        yield return www;

        if(string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            text = www.text;
        }
    }

    public void add()
    {
        Upgrades.instance.AddGearsWithAnimation(50);
    }

    public void Clicked()
    {
        UberPlugin.instance.ShareImage("Nitro Dash", text, image);

        if (reward)
        {
            PlayerPrefs.SetInt("shareReward", 1);
            Invoke("add", 1.5f);
            reward = false;
            if (objectToEnable != null)
            {
                objectToEnable.SetActive(false);
            }
        }
    }
}

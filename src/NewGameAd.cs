/*
 * Shows a cross-promotion banner at most once per session, and only after a game has been played.
 * Start hides the images and downloads an XML description. It stops if the ad is switched off or
 * names this app; otherwise it downloads the image, shows everything and keeps the link that Click
 * opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;

public class NewGameAd : MonoBehaviour
{
	private string linkurl;
	
	public static bool shown = false;

	[SerializeField]
	RawImage img;

	[SerializeField]
	Image[] images;

	IEnumerator Start()
    {
		if (shown || !PlayerPrefs.HasKey("PlayedGame"))
		{
			gameObject.SetActive(false);
			yield break;
		}

		foreach (var image in images)
		{
			image.enabled = false;
		}
		img.enabled = false;

		WWW www = new WWW("http://games.example/newgamead.xml");
		yield return www;

		XmlDocument doc = new XmlDocument();
		// With no resolver, the parser fetches nothing the document points to outside itself.
		doc.XmlResolver = null;
        doc.LoadXml(www.text); //load the file.
		string imgurl = string.Empty;
		
		// Reads only the direct children of the first node and ignores unknown elements.
		foreach (XmlNode child in doc.ChildNodes[0])
		{
			switch (child.LocalName)
			{
				case "enabled":
					if (child.InnerText == "false")
					{
						gameObject.SetActive(false);
						yield break;
					}
					break;
				case "disabled":
					// The ad hides itself when the listed identifier is this app's own.
					if (child.InnerText == Application.identifier)
					{
						gameObject.SetActive(false);
						yield break;
					}
					break;
				case "androidurl":
                    linkurl = child.InnerText;
				    break;
				case "androidimg":
                    imgurl = child.InnerText;
					break;
			}
		}
		
        www = new WWW(imgurl);
		yield return www;
        img.texture = www.texture;

		foreach (var i in images)
		{
			i.enabled = true;
		}
		img.enabled = true;
		// Set only after a full load, so a run that was switched off leaves a later scene free to
		// try again.
		shown = true;
    }

	public void Click()
	{
		Application.OpenURL(linkurl);
	}
}

/*
 * Opens the friend scores menu when logged in to Facebook, and otherwise starts a login, which
 * fetches friend scores once it is granted.
 */
using UnityEngine;

public class FacebookButton : MonoBehaviour
{
	[SerializeField]
	GameObject friendScoresMenu;

	void Awake()
	{
	}

	public void Click()
	{
		if (Facebook.Unity.FB.IsLoggedIn)
		{
			friendScoresMenu.SetActive(true);
		}
		else
		{
			FacebookClass.instance.Login();
		}
	}
}

/*
 * Lets a logged-in player send an app invite, then fires onSuccess or onFail with the result. When
 * the player is not logged in, the button hides itself on enable.
 */
using UnityEngine;
using UnityEngine.Events;
using Facebook.Unity;
using UnityEngine.EventSystems;

public class InviteAFriend : MonoBehaviour
{
	[SerializeField]
	EventTrigger.TriggerEvent onSuccess;

	[SerializeField]
	EventTrigger.TriggerEvent onFail;

	void OnEnable()
	{
		if (!FB.IsLoggedIn)
		{
			gameObject.SetActive(false);
		}
	}

	public void Click()
	{
		FacebookClass.instance.InviteFriends(OnComplete);
	}

	void OnComplete(bool isSuccess)
	{
		if (isSuccess)
		{
			// The trigger events expect event data, which is passed as null.
			onSuccess.Invoke(null);
		}
		else
		{
			onFail.Invoke(null);
		}
	}
}

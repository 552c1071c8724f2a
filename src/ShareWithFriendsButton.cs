/*
 * Sends an app invite and, on success, grants 10 gears with an animation.
 */
using UnityEngine;

public class ShareWithFriendsButton : MonoBehaviour
{
	public void Click()
	{
		FacebookClass.instance.InviteFriends(Callback);
	}

	void Callback(bool success)
	{
		if (success)
		{
			Upgrades.instance.AddGearsWithAnimation(10);
		}
	}
}

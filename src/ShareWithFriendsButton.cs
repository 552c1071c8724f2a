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
			Currency.instance.AddGearsWithAnimation(10);
		}
	}
}

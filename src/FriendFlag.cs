/*
 * Shows a friend's profile picture on a flag when the logged-in player has a friend whose score
 * equals index minus two. On enable it searches FacebookClass.instance.friendList, which must
 * already be filled. It then downloads the first match's picture, crops it to a centred square and
 * puts it on a copy of the material. With no login or no match, the flag hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FriendFlag : MonoBehaviour
{
	public int index;

	[SerializeField]
	MeshRenderer meshRenderer;

	[SerializeField]
	Material material;

	void OnEnable()
	{
		if (FB.IsLoggedIn)
		{
			// Divides by the parent's x scale to cancel it; a parent scale of 2 gives 0.5.
			transform.localScale = Vector3.one / transform.parent.localScale.x;

			bool hasFriend = false;

			//  find friend
			for (int i = 0; i < FacebookClass.instance.friendList.Count; i++)
			{
				// For example, index 5 matches a score of 3, and zero scores never match.
				if (FacebookClass.instance.friendList[i].score == index - 2 && FacebookClass.instance.friendList[i].score > 0)
				{
					StartCoroutine(GetPicture("https://graph.facebook.com/" + FacebookClass.instance.friendList[i].userid + "/picture?type=large"));
					hasFriend = true;
					break;
				}
			}

			if (!hasFriend)
			{
				gameObject.SetActive(false);
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	IEnumerator GetPicture(string url)
	{
		var www = new WWW(url);
		yield return www;

		var texture = www.texture;

		// The square's side is the shorter edge, offset to the centre: 200 by 100 gives a 100
		// square at x 50, y 0.
		int textureSize = texture.width < texture.height ? texture.width : texture.height;

		int x = (int)((texture.width - textureSize) / 2.0f);
		int y = (int)((texture.height - textureSize) / 2.0f);

		Texture2D tex = Crop(texture, new Rect(x, y, textureSize, textureSize));
		// The downloaded picture and the request are done with once cropped.
		Destroy(texture);
		www.Dispose();

		// A copy keeps the picture off the shared material asset, so each flag keeps its own.
		Material m = new Material(material);
		m.SetTexture("_MainTex", tex);

		meshRenderer.material = m;
	}

	Texture2D Crop(Texture2D source, Rect sourceRect)
	{
		int startX = Mathf.FloorToInt(sourceRect.x);
		int startY = Mathf.FloorToInt(sourceRect.y);
		int width = Mathf.FloorToInt(sourceRect.width);
		int height = Mathf.FloorToInt(sourceRect.height);

		Color[] pix = source.GetPixels(startX,
												startY,
												width,
												height);

		Texture2D destTex = new Texture2D(width, height);
		destTex.SetPixels(pix);
		destTex.Apply();

		return destTex;
	}
}

/*
 * Shows one friend's name, score text and profile picture in a list row. The owning list sets
 * imageURL, name and score before it activates the row, so OnEnable can read them. OnEnable writes
 * both texts and starts the picture download. When the picture arrives it is cropped to a centred
 * square and put on the RawImage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendScorePanel : MonoBehaviour
{
	[HideInInspector]
	public string imageURL;

	[HideInInspector]
	public string name;

	[HideInInspector]
	public string score;

	[SerializeField]
	RawImage img;

	[SerializeField]
	Text nameText;

	[SerializeField]
	Text scoreText;

	void OnEnable()
	{
		StartCoroutine(GetPicture(imageURL));
		nameText.text = name;
		scoreText.text = score;
	}

	IEnumerator GetPicture(string url)
	{
		Debug.Log(url);
		var www = new WWW(url);
		yield return www;

		var texture = www.texture;

		// The shorter side sets the square: a 100 by 300 picture gives a 100 square starting at x
		// 0, y 100.
		int textureSize = texture.width < texture.height ? texture.width : texture.height;

		int x = (int)((texture.width - textureSize) / 2.0f);
		int y = (int)((texture.height - textureSize) / 2.0f);

		img.texture = Crop(texture, new Rect(x, y, textureSize, textureSize));
		// The downloaded picture and the request are done with once cropped.
		Destroy(texture);
		www.Dispose();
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

		// The new texture holds only the copied block; Apply uploads the pixels so the RawImage
		// can show them.
		Texture2D destTex = new Texture2D(width, height);
		destTex.SetPixels(pix);
		destTex.Apply();

		return destTex;
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/* This class is for the recently unlocked character
 * fullscreen menu that appears when you get a new character
 * after a run */

public class CharacterUnlock : MonoBehaviour
{
	[SerializeField]
	private int[] unlockDistances;
	private List<int> recentlyUnlocked;
	private GameObject rightButton;
	private GameObject leftButton;
	private RawImage img;

	// Instances
	private GameObject characterObject;
	private GameObject activeCar;

	// Current metrics
	private int currentCharacter;

	// Next characters
	private int nextToUnlock;
	/// <summary>
	/// Run distance times 1000, the same units as unlockDistances; dividing by 1000 gives
	/// kilometres.
	/// </summary>
	private float distance;

	[SerializeField]
	private GameObject laurels;
	[SerializeField]
	private GameObject calculateScoreMenu;

	public void Start ()
	{
		// Initializations
		recentlyUnlocked = new List<int>();

		/* Check what characters are recently unlocked */
		distance = (float)ScoreSystem.GetDistanceScore () * 1000;

		/* Check if any character has been unlocked */
		nextToUnlock = 0;
		for (int i = 0; i < unlockDistances.Length; i++) {
			bool used = true;
			// Characters 0 and 1 always count as unlocked, so they are never granted here and 0
			// can mean "nothing left to unlock" in nextToUnlock.
			if (i > 1) {
				used = SecurePlayerPrefs.GetBool ("CharacterUnlocked" + i);
			}
			if (!used) {
				// Takes the first locked index even if this same run unlocks it, which only
				// matters when nothing is unlocked.
				if (nextToUnlock == 0) {
					nextToUnlock = i;
				}
			}

			if (!used) {
				if (distance >= unlockDistances [i]) {
					SecurePlayerPrefs.SetBool ("CharacterUnlocked" + i, true);
					recentlyUnlocked.Add (i);
				}
			}
		}

		/* If a new character has been unlocked, show this */
		if (recentlyUnlocked.Count > 0) {
			StartCoroutine (UnlockAnimation (0));
		} else {
			/* Otherwise, show the next character to unlock, or close this menu */
			if (nextToUnlock > 0) {
				// With recentlyUnlocked empty, UnlockAnimation takes its other branch and shows
				// nextToUnlock instead.
				StartCoroutine (UnlockAnimation (0));
			} else {
				gameObject.SetActive (false);
				calculateScoreMenu.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Steps through recentlyUnlocked one per press; with an empty list the first press closes the
	/// menu.
	/// </summary>
	public void Close ()
	{
		Destroy (characterObject);
		// The camera this screen rendered with, with its texture and the car beneath it.
		Destroy (img.texture);
		Destroy (characterObject.transform.parent.gameObject);
		currentCharacter++;
		if (currentCharacter >= recentlyUnlocked.Count) {
			calculateScoreMenu.SetActive(true);
			gameObject.SetActive (false);
		}
		else {
			StartCoroutine (UnlockAnimation(currentCharacter));
		}
	}

	private IEnumerator UnlockAnimation (int character)
	{
		// Create Camera
		GameObject cam = new GameObject("Character Unlock Camera");
		Camera camera = cam.AddComponent<Camera>();
		camera.clearFlags = CameraClearFlags.SolidColor;
		// Only layer 9 is drawn, so the character and the car, with all their parts, are moved to
		// that layer.
		camera.cullingMask = 1 << 9;
		camera.backgroundColor = Color.clear;
		camera.depth = -5;

		/* Create render texture to render new character on and then
			aplly it to the combo counter */
		if (img == null) {
			img = GetComponentInChildren<RawImage> ();
		}
		// 800x600 target with a 16-bit depth buffer, shown in the menu through the RawImage.
		RenderTexture rt = new RenderTexture(800, 600, 16, RenderTextureFormat.ARGB32);
		camera.targetTexture = rt;
		img.texture = rt;

		if (recentlyUnlocked.Count > 0) {
			/* Instiantiate and set character to be rendered */
			characterObject = (GameObject)Instantiate (PrefabPool.characters [recentlyUnlocked[character]]);

			CarBehindCharacter (PrefabPool.characters [recentlyUnlocked [character]].name, cam.transform);
			/* Play animation set in the inspector*/
			characterObject.GetComponent<Animator> ().Play ("Standing_Jump_New");
			characterObject.transform.parent = cam.transform;
			// The new camera sits at the origin, so this world position is 3 units straight ahead
			// of it.
			characterObject.transform.position = Vector3.forward * 3;
			characterObject.transform.Translate (Vector3.down * 1.5f);
			// A 180 degree turn about Y, so the character faces the camera.
			characterObject.transform.rotation = new Quaternion (0, 1, 0, 0);
			characterObject.layer = 9;
			Destroy (characterObject.GetComponent<Rotator> ());

			// Update share button
			GetComponentInChildren<ShareButton>().text =
				"I just unlocked " + characterObject.name.Split ('_')[0] + " in Nitro Dash! Download now at http://download.example";

			// Reset active texture
			RenderTexture.active = null;
		}
		else {
			/* Instiantiate and set character to be rendered */
			characterObject = (GameObject)Instantiate (PrefabPool.characters [nextToUnlock]);

			CarBehindCharacter (PrefabPool.characters [nextToUnlock].name, cam.transform);

			// Calculate distance
			double dist = unlockDistances[nextToUnlock];
			dist = dist / 1000.0;
			dist = System.Math.Round (dist, 1);

			double d = distance;
			d = d / 1000.0;
			d = System.Math.Round (d, 1);
			Debug.Log (d);
			 
			// Update text
			GetComponentInChildren<Text>().text = "Only " + (dist - d).ToString("0.0") +
				" more kilometers to unlock me";

			characterObject.transform.parent = cam.transform;
			characterObject.transform.position = Vector3.forward * 3;
			characterObject.transform.Translate (Vector3.down * 1.5f);
			characterObject.transform.rotation = new Quaternion (0, 1, 0, 0);
			characterObject.layer = 9;
			laurels.SetActive (false);
			GetComponentInChildren<ShareButton> ().gameObject.SetActive (false);
		}

		// Every descendant is moved, however deep it sits.
		foreach (Transform child in characterObject.GetComponentsInChildren<Transform>(true)) {
			child.gameObject.layer = 9;
		}

        yield return null;
	}

	/// <summary>
	/// Loads a car prefab from Resources with the same name as the character prefab and replaces
	/// any car shown before.
	/// </summary>
	private void CarBehindCharacter (string characterName, Transform cam)
	{
		if (activeCar) {
			Destroy (activeCar);
		}

		// Locate resource for car prefab
		Object car = Resources.Load ("NonPlayableCars/" + characterName);

		// Rotation of car
		Vector3 rotation = new Vector3 (5, -132, 18);

		// Instantiate car with position and rotation
		GameObject carObject = (GameObject)(Instantiate (
			                                   car, new Vector3 (0, -1.5f, 7), Quaternion.Euler (rotation)));

		// Edit clown white position
		if (carObject.name == "Clown_White(Clone)" || carObject.name == "Prisoner_Brown(Clone)") {
			carObject.transform.Translate (Vector3.forward, Space.World);
		}

		// Parented after placing, so the world position and rotation set above are kept.
		carObject.transform.parent = cam;

		// Set the layer of the car and all its descendants
		foreach (Transform child in carObject.GetComponentsInChildren<Transform>(true)) {
			child.gameObject.layer = 9;
		}

		// Set reference to active car
		activeCar = carObject;
	}
}

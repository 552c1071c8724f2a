/*
 * Deactivates the GameObject it is on as soon as Start runs.
 */
using UnityEngine;

public class HideIfAndroid : MonoBehaviour {
	void Start () {
		gameObject.SetActive(false);
	}
}

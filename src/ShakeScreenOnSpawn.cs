/*
 * Shakes the camera once when the object spawns, using the serialized intensity and decay.
 */
using UnityEngine;

public class ShakeScreenOnSpawn : MonoBehaviour {

	[SerializeField]

	private float intensity = .05f;
	
	[SerializeField]
	
	private float decay = .002f;

	// Use this for initialization
	void Start () {
		CameraShake.Parkinsons(intensity, decay);
	}
}

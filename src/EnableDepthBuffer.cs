/*
 * Makes the attached camera render a depth texture once play starts.
 */
using UnityEngine;

public class EnableDepthBuffer : MonoBehaviour {
	// Use this for initialization
	void Start () {
        this.GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
	}
}

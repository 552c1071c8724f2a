using UnityEngine;

public class MoveUpAndDown : MonoBehaviour {

    private float timer;
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        // Scaled by deltaTime, so the bobbing range is the same at any frame rate (at 60 fps a step
        // of up to 0.0025).
        transform.Translate(Vector3.up * Mathf.Sin(timer * 2) * 0.15f * Time.deltaTime);
	}
}

using UnityEngine;

public class MoveUpAndDown : MonoBehaviour {

    private float timer;
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        // The step is taken per frame and not scaled by deltaTime, so the bobbing range depends on
        // frame rate.
        transform.Translate(Vector3.up * Mathf.Sin(timer * 2) * 0.0025f);
	}
}

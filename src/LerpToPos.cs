/*
 * Eases an object's local position from where it started to a target, and can snap back and replay
 * on a fixed period.
 */
using UnityEngine;

public class LerpToPos : MonoBehaviour
{
    Vector3 startingPosition;
    [SerializeField]
    Vector3 targetPosition;

    [SerializeField]
    float timeInSeconds;
    float lerpTimer;
    [SerializeField]
    bool reset;
    [SerializeField]
    float resetTime;
    float resetTimer;

    // Use this for initialization
    void Start ()
    {
        startingPosition = transform.localPosition;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Progress reaches 1 after timeInSeconds; SmoothStep clamps, so the object then rests on
        // the target.
        lerpTimer += Time.deltaTime / timeInSeconds;
        transform.localPosition = Vector3.Lerp(startingPosition, targetPosition, Mathf.SmoothStep(0.0f, 1.0f, lerpTimer));

        resetTimer += Time.deltaTime;
        if (reset && resetTimer >= resetTime)
        {
            resetTimer = 0;
            lerpTimer = 0;
            transform.localPosition = startingPosition;
        }
    }
}

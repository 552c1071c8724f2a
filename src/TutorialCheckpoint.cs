/*
 * A tutorial trigger that records where the car and the main camera were when the car entered it.
 * Checkpoints chain through lastCheckpoint. With reset on, it sends the car and camera back to
 * that checkpoint's records, restores normal time and returns another object to its start pose.
 * With reset off, it only activates an object.
 */
using UnityEngine;

public class TutorialCheckpoint : MonoBehaviour {

    [SerializeField]
    private GameObject objectToActivate;
    [SerializeField]
    private Transform otherObjectToReset;
    private Vector3 startPos;
    private Quaternion startRot;

    [HideInInspector]
    public Vector3[] positions;

    [SerializeField]
    private TutorialCheckpoint lastCheckpoint;
    public bool reset = true;

    void Start()
    {
        // Until the car enters, both entries hold default positions, so a checkpoint that resets
        // to this one would move the car there.
        positions = new Vector3[2];
        if(otherObjectToReset != null)
        {
            startPos = otherObjectToReset.position;
            startRot = otherObjectToReset.rotation;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Car")
        {
            // These are recorded before any reset, so later checkpoints can send the car back
            // here.
            positions[0] = other.transform.position;
            positions[1] = Camera.main.transform.position;
            if (reset)
            {
                other.transform.position = lastCheckpoint.positions[0];
                Camera.main.transform.position = lastCheckpoint.positions[1];
                Time.timeScale = 1f;
                // 0.02 s is the fixed step at timeScale 1. Scaling it with timeScale keeps the
                // number of physics steps per rendered second steady.
                Time.fixedDeltaTime = 0.02f * Time.timeScale;
                if (otherObjectToReset != null)
                {
                    otherObjectToReset.position = startPos;
                    otherObjectToReset.rotation = startRot;
                }
            }
            else if(objectToActivate != null)
            {
                objectToActivate.SetActive(true);
            }
        }
    }
}

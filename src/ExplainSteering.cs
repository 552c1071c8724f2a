/*
 * A tutorial hint that wobbles until the car has moved sideways enough. It then shows a checkmark
 * and stops the linked checkpoint from resetting the car. Three seconds later it removes the
 * checkmark and itself.
 */
using UnityEngine;

public class ExplainSteering : MonoBehaviour {

    private float totalSteering;
    [SerializeField]
    private Transform car;
    private Vector3 lastPos;
    [SerializeField]
    private GameObject checkmark;
    private bool ending;
    private float endTimer;
    [SerializeField]
    private TutorialCheckpoint checkpoint;

	// Use this for initialization
	void Start () {
        lastPos = car.position;
	}
	
	// Update is called once per frame
	void Update () {
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Sin(Time.time * 6f) * 12f));

        // lastPos is set only in Start, so both branches add the car's sideways distance from its
        // start × frame time. For example, holding 2 units off for 2 s adds 4.
        if(car.position.x > lastPos.x)
        {
            totalSteering += (car.position.x - lastPos.x) * Time.deltaTime;
        }
        else
        {
            totalSteering -= (car.position.x - lastPos.x) * Time.deltaTime;
        }

        if(totalSteering > 4f)
        {
            checkmark.SetActive(true);
            ending = true;
            // With reset off, the checkpoint activates its object instead of sending the car back.
            checkpoint.reset = false;
        }

        if (ending)
        {
            transform.rotation = Quaternion.identity;

            endTimer += Time.deltaTime;
            if(endTimer > 3f)
            {
                Destroy(checkmark);
                Destroy(gameObject);
            }
        }
	}
}

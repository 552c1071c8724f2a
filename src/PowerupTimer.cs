/*
 * Sets the static canSpawn flag after a random interval between minTime and maxTime seconds, then
 * draws a new interval. This class sets the flag but never clears it.
 */
using UnityEngine;

public class PowerupTimer : MonoBehaviour {

    private float timer;
    private float randomTime;
    [SerializeField]
    private float minTime = 10;
    [SerializeField]
    private float maxTime = 30;
    public static bool canSpawn = false;

	// Use this for initialization
	void Start () {
        randomTime = Random.Range(minTime, maxTime);
	}
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        if (timer > randomTime)
        {
            canSpawn = true;
            timer = 0;
            randomTime = Random.Range(minTime, maxTime);
        }
	}
}

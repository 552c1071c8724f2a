/*
 * Any collider tagged "Car" entering this trigger sets AICarPolice.chasing true.
 */
using UnityEngine;

public class TriggerWanted : MonoBehaviour {
    
	void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Car")
        {
            AICarPolice.chasing = true;
        }
    }
}

/*
 * On trigger contact, kills any car, briefly ignores its collisions, and leaves a car that is
 * still alive at exactly one health.
 */
using UnityEngine;

public class KillCarOnTrigger : MonoBehaviour {

	void OnTriggerEnter (Collider other) 
	{
		if (other.GetComponent<CarMovement>() != null) 
		{
			other.GetComponent<CarMovement>().Kill();

			other.GetComponent<CarHealth>().IgnoreCollision(0.25f);

			if (other.GetComponent<CarHealth>().carHealth > 0.0f)

				other.GetComponent<CarHealth>().carHealth = 1.0f;
		}
	}
}

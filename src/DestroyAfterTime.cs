using UnityEngine;
using System.Collections;

/* Component that can be added to objects so that 
 * they get destroyed after a x amount of time */

/* Used in particular to destroy 'dead' cars every
 * once in a while, don't want to un-initiate Destroy
 * methods in the program */

public class DestroyAfterTime : MonoBehaviour 
{

	public float time = 20.0f;

	private void Start ()
	{
		// time is read once here; changing it later has no effect.
		StartCoroutine (DestroyAfterSeconds (time));
	}

	private IEnumerator DestroyAfterSeconds (float time)
	{
		yield return new WaitForSeconds (time);
		// Moved out of the play area one frame before it is destroyed.
		transform.position = new Vector3 (1000, 1000, 1000);
		yield return null;
		Destroy (gameObject);
	}
	
}

using UnityEngine;

/* This class is to temporarily stop the logical reset of objects. Used
 * in the main menu where there is not an existing player, so that the 
 * reset cannot take place properly */

public class DisableReset : MonoBehaviour
{
	
	private void Update ()
	{
		// Set every frame so reset stays off even if something turns it back on.
		ResetObjectPositions.isEnabled = false;
		// Once 10 units behind the camera this object goes away, and OnDestroy turns reset back
		// on.
		if (transform.position.z < Camera.main.transform.position.z - 10) {
			Destroy (gameObject);
		}
	}

	private void OnDestroy ()
	{
		ResetObjectPositions.isEnabled = true;
	}
}

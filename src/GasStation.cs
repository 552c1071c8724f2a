/*
 * Explodes on any collision. A car that hits it gets negative health, a blast force and a Killed
 * message, and the camera shakes when the car has CarInput. A CowCatcher-tagged hit is passed to
 * its parent.
 */
using UnityEngine;

public class GasStation : MonoBehaviour {

	[SerializeField] private GameObject explosion;
	[SerializeField] private Material material;
	
	public bool exploded;

	void Start () {
		
		exploded = false;
		
	}
	
	/// <summary>
	/// exploded becomes true even when the collider is neither car nor cow catcher.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		exploded = true;
		Explode(collision.collider);
	}
	
	void Explode(Collider hit)
	{
		if (hit.GetComponent<CarMovement> ())
		{
			Instantiate (explosion, transform.position, Quaternion.identity);
			GetComponent<MeshRenderer>().material = material;
			if(hit.GetComponent<CarHealth>())
			{
				hit.GetComponent<CarHealth>().carHealth = -1;
			}
			hit.GetComponent<Rigidbody>().AddExplosionForce(25000.0f, transform.position, 40f);
			hit.BroadcastMessage("Killed", SendMessageOptions.DontRequireReceiver);
			
			if(hit.GetComponent<CarInput>() != null)
				CameraShake.Parkinsons(0.1f, 0.002f);
		} else if(hit.tag == "CowCatcher")
		{
			Explode(hit.transform.parent.GetComponent<Collider>());
		}
	}
}

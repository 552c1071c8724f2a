using UnityEngine;

/* By adding the AutoDestructParticleSystem class, the 
 * particle system on this object will be destroyed after its life has ended */

public class AutoDestructParticleSystem : MonoBehaviour
{
	private void Start ()
	{
        // A particle emitted at the end of duration lives startLifetime longer, e.g. 2 + 1.5 = 3.5
        // seconds.
        Destroy(gameObject, 
            GetComponent<ParticleSystem>().startLifetime + GetComponent<ParticleSystem>().duration);
	}
}

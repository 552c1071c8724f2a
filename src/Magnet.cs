/*
 * Pickup: when a car with CarInput enters, activates its magnet, plays a sound, then removes
 * itself.
 */
using UnityEngine;

public class Magnet : MonoBehaviour {

    public void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<CarInput>() != null)
        {
            other.GetComponent<CarMovement>().ActivateMagnet();
            GetComponent<ExtendedAudioSource>().Play();
            Destroy(gameObject);
        }
    }
}

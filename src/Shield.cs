/*
 * Pickup: when a car with CarInput enters, turns on that car's shield, plays a sound and removes
 * itself.
 */
using UnityEngine;

public class Shield : MonoBehaviour {
    public void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<CarInput>() != null)
        {
            CarMovement player = other.GetComponent<CarMovement>();
            player.ActivateShield();
            GetComponent<ExtendedAudioSource>().Play();
            Destroy(gameObject);
        }
    }
}

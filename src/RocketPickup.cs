/*
 * When a car with CarInput enters, shows the missile button, plays a sound and removes this
 * pickup.
 */
using UnityEngine;

public class RocketPickup : MonoBehaviour {
    public void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<CarInput>() != null)
        {
            MissileButton.instance.gameObject.SetActive(true);
            GetComponent<ExtendedAudioSource>().Play();
            Destroy(gameObject);
        }
    }
}

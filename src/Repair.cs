/*
 * Repairs any entering collider that has CarInput, plays this pickup's sound, then destroys the
 * pickup.
 */
using UnityEngine;

public class Repair : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<CarInput>() != null)
        {
            other.GetComponent<CarHealth>().Repair();
            GetComponent<ExtendedAudioSource>().Play();
            Destroy(gameObject);
        }
    }
}

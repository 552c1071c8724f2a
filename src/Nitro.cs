/*
 * Gives nitro to any entering collider that has CarInput, plays this pickup's sound, then destroys
 * the pickup.
 */
using UnityEngine;

public class Nitro : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<CarInput>() != null)
        {
            other.GetComponent<CarMovement>().ActivateNitro();
            GetComponent<ExtendedAudioSource>().Play();
            Destroy(gameObject);
        }
    }
}

/*
 * Puts this object under ResetObjectPositions so it moves with those shifts, and destroys it once
 * it falls behind z -50 or below y -30.
 */
using UnityEngine;

public class RigidbodyDespawner : MonoBehaviour
{
    private void Start()
    {
        if (ResetObjectPositions.instance == null) return;
        transform.parent = ResetObjectPositions.instance.transform;
    }
    private void Update()
    {
        if (transform.position.z < -50)
        {
            Destroy(gameObject);
        }
        if (transform.position.y < -30)
        {
            Destroy(gameObject);
        }
    }
}

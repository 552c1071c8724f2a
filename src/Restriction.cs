/*
 * Moves any entering object tagged Car, Player or CarPolice to x = 0, keeping its y and z.
 */
using UnityEngine;

public class Restriction : MonoBehaviour {
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Car" || other.tag == "Player" || other.tag == "CarPolice")
        {
            other.transform.position = new Vector3(0, other.transform.position.y, other.transform.position.z);
        }
    }
}

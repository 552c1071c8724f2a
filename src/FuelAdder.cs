/*
 * Destroys this object as soon as any collider enters its trigger.
 */
using UnityEngine;

public class FuelAdder : MonoBehaviour {

    [SerializeField]
    private GasStation gas;
    [SerializeField]
    private AudioClip sound;

    void OnTriggerEnter(Collider other)
    {

        Object.Destroy(gameObject);
    }
}

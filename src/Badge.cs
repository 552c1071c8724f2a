/*
 * Each frame, after other updates, shows the object only while the police chase flag is set.
 */
using UnityEngine;

public class Badge : MonoBehaviour {

    [SerializeField]
    private GameObject obj;

    void LateUpdate()
    {
        obj.SetActive(AICarPolice.chasing);
    }
}

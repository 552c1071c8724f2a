using UnityEngine;

/// <summary>
/// Turns a character preview about its y axis.
/// </summary>
public class Rotator : MonoBehaviour {

    [SerializeField]
    private float degreesPerSecond = 30;

    void Update()
    {
        transform.rotation = Quaternion.Euler(0, degreesPerSecond * Time.deltaTime, 0) * transform.rotation;
    }
}

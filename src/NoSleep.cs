/*
 * Keeps the device screen from sleeping once this object starts.
 */
using UnityEngine;

public class NoSleep : MonoBehaviour
{
    void Start() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}

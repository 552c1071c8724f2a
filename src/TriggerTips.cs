/*
 * Activates the assigned tips object one frame after Start, using a coroutine that yields once.
 */
using UnityEngine;
using System.Collections;

public class TriggerTips : MonoBehaviour {
    [SerializeField]
    GameObject tips;

    void Start() {
        StartCoroutine(NextFrame());
    }
    IEnumerator NextFrame() {
        yield return null;
        tips.SetActive(true);
    }
}

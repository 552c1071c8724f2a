/*
 * Start is empty, so this component takes no action on its GameObject.
 */
using UnityEngine;

public class HideIfNoIAP : MonoBehaviour {
    void Start() {
    }
}

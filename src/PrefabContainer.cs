/*
 * Holds an inspector-assigned array of prefabs for other components to read.
 */
using UnityEngine;

public class PrefabContainer : MonoBehaviour {

    public GameObject[] prefabs;
}

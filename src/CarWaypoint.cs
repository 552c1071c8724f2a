/*
 * Trigger that gives passing AI cars a new lane set. The x-positions of the nextLanes transforms
 * are read once in Awake and passed to SetLanes, and each car keeps its lane index.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarWaypoint : MonoBehaviour {

    [SerializeField]
    Transform[] nextLanes;

    [HideInInspector]
    public List <float> lanes;

    void Awake()
    {
        lanes = new List <float>();

        for (int i = 0; i < nextLanes.Length; i++)
        {
            lanes.Add(nextLanes[i].position.x);
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.GetComponent <AICarBase>() != null)
        {
            other.GetComponent <AICarBase>().SetLanes(lanes);
        }
    }
}

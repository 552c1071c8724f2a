/*
 * Marker a citizen turns at, choosing from allowedDirections. allowSpawn lets the controller spawn
 * citizens here.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class CitizenWaypoint : MonoBehaviour {

    public enum Directions { FORWARD, BACK, LEFT, RIGHT };

    public Directions[] allowedDirections;

    public bool allowSpawn = true;
}

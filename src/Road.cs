using UnityEngine;

/// <summary>
/// Sits on a road chunk's root, beside its collider tagged "Road"; the Generator sets the id.
/// </summary>
public class Road : MonoBehaviour {

    public BiomeType id;
}

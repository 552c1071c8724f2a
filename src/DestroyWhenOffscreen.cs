using UnityEngine;

/// <summary>
/// Destroys a wreck once it is behind the main camera. A wreck still carrying the player character
/// is kept, since the end-of-run dialog runs on the character.
/// </summary>
public class DestroyWhenOffscreen : MonoBehaviour {

    void Update()
    {
        if (Camera.main != null && transform.position.z < Camera.main.transform.position.z && GetComponentInChildren<Character>() == null)
        {
            Destroy(gameObject);
        }
    }
}

/*
 * Plays collision sounds via SFXPlayer: the player picks a clip set by what it hit, and a dead car
 * plays a quieter car sound on touching the road.
 */
using UnityEngine;

public class CarCollisionSounds : MonoBehaviour {

    [SerializeField]
    private AudioClip[] guardrailSounds;

    [SerializeField]
    private AudioClip[] genericCollisionSounds;

    [SerializeField]
    private AudioClip[] carCollisionSounds;

    [HideInInspector]
    public bool isPlayer = false;

    private bool isDead = false;

    public void OnCollisionEnter(Collision collision) {

        if (isPlayer) {
            // Checks run in order, so Car tags win over the despawner and material tests.
            if (collision.gameObject.tag == "Car") {
                SFXPlayer.Play(carCollisionSounds, 1);
            }
            else if (collision.gameObject.GetComponent<RigidbodyDespawner>() != null) {
                SFXPlayer.Play(genericCollisionSounds, 1);
            }
            else if (collision.collider.material.name == "Bump (Instance)") {
                SFXPlayer.Play(guardrailSounds, 0.5f);
            }
        }

        if (collision.gameObject.tag == "Road" && isDead) {
            SFXPlayer.Play(carCollisionSounds, 0.5f);
        }
    }

    private void Killed() {
        // Nothing here resets this, so every later road hit sounds.
        isDead = true;
    }
}

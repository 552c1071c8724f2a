using UnityEngine;

public class PlaySoundFromArray : MonoBehaviour {

    [SerializeField]
    private AudioClip[] sounds;

	// Use this for initialization
	void Start () {
        AudioSource source = GetComponent<AudioSource>();
        source.pitch = Random.Range(0.8f, 1.2f);
        // Int Random.Range excludes its upper bound, so any index is valid, but the array must not
        // be empty.
        source.PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

using UnityEngine;

/// <summary>
/// Background music across scenes. Its AudioSource plays at the volume set on it times
/// volumeMultiplier, which the pause screens lower. The first instance wins.
/// </summary>
public class MusicPlayer : MonoBehaviour {

    public static MusicPlayer instance;

    [HideInInspector]
    public float volumeMultiplier = 1;

    private AudioSource source;
    private float volume;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        source = GetComponent<AudioSource>();
        volume = source.volume;
    }

    void Update()
    {
        source.volume = volume * volumeMultiplier;
    }
}

/*
 * Fades the screen out through a material's _Cutoff value, loads a scene, then fades back in. The
 * object stays inactive except during a fade. The static entry point runs the coroutine through
 * Coroutiner rather than on this object. Each phase advances by real elapsed time × 3, so it lasts
 * about a third of a second, even at timeScale 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class TransitionFade : MonoBehaviour {

    private static TransitionFade instance;

    [SerializeField]
    private Material mat;
    private static float lastTime;

	// Use this for initialization
	void Awake () {
        instance = this;
        gameObject.SetActive(false);
	}


    public static void FadeAndLoadScene(string scene)
    {
        instance.gameObject.SetActive(true);
        Coroutiner.StartCoroutine(Load(scene));
    }

    private static IEnumerator Load(string scene)
    {
        // lastTime is reset before each phase, so the first step measures only time spent in the
        // fade.
        lastTime = Time.realtimeSinceStartup;
        float fadeOutTimer = 0;
        while (fadeOutTimer <= 1)
        {
            instance.mat.SetFloat("_Cutoff", Mathf.SmoothStep(1, 0, fadeOutTimer));
            // Volume fades out only when heading to the main scene, but the fade-in below always
            // ramps it up to 1.
            if(scene == "MainScene")
            {
                AudioListener.volume = Mathf.SmoothStep(1, 0, fadeOutTimer);
            }
            float deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            fadeOutTimer += deltaTime * 3f;
            yield return null;
        }
        instance.mat.SetFloat("_Cutoff", 0);

        Application.LoadLevel(scene);

        instance.gameObject.SetActive(true);

        lastTime = Time.realtimeSinceStartup;
        float fadeInTimer = 0;
        while(fadeInTimer <= 1)
        {

            instance.mat.SetFloat("_Cutoff", Mathf.SmoothStep(0, 1, fadeInTimer));
            AudioListener.volume = Mathf.SmoothStep(0, 1, fadeInTimer);
            float deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            fadeInTimer += deltaTime * 3f;
            yield return null;
        }

        // These set the exact end values, because the loop stops as soon as the timer passes 1 and
        // never writes them.
        AudioListener.volume = 1;
        instance.mat.SetFloat("_Cutoff", 1);

        instance.gameObject.SetActive(false);
    }
}

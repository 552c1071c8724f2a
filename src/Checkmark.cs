using UnityEngine;

public class Checkmark : MonoBehaviour
{
    [SerializeField]
    private Material material;

    private float timer;

    [SerializeField]
    private bool goToOtherScene;
    [SerializeField]
    private string otherScene;

    private void Awake()
    {
        material.SetFloat("_Cutoff", 1);
    }

    void Update()
    {
        // Lerp clamps timer at 1, so the reveal finishes in one second; the scene change waits
        // until 3.
        material.SetFloat("_Cutoff", Mathf.Lerp(1, 0.01f, timer));
        timer += Time.deltaTime;
        if (timer > 3 && goToOtherScene)
        {
            // Once: a fade started every frame would reset the shared fade clock and never load.
            goToOtherScene = false;
            TransitionFade.FadeAndLoadScene(otherScene);
            SecurePlayerPrefs.SetInt("DoneTutorial", 1);
        }
    }
}

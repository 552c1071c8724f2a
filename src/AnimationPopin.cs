/*
 * Pops UI objects in one at a time: each is shown, shrunk from double to normal scale, held for
 * delay seconds, then the next starts; all are switched on at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AnimationPopin : MonoBehaviour {

    [SerializeField]
    private List<RectTransform> objects;

    private delegate void Callback(int i);

    private float lastTime;

    [SerializeField]
    private float animationTime = 0.3f;
    [SerializeField]
    private float delay = 0.1f;
    [SerializeField]
    private float waitTime = 5f;

    [SerializeField]
    private bool animateOnStart = true;
    [SerializeField]
    private bool postScore = true;

    // Use this for initialization
    void Start() {
        foreach (RectTransform r in objects) {
            r.gameObject.SetActive(false);
        }

        if (animateOnStart) {
            SelectNextScore(0);
        }
    }

    public void Initialize() {
        SelectNextScore(0);
    }

    /// <summary>
    /// Each finished animation calls back here with the next index, so the objects play strictly in
    /// list order; an empty list just falls through to the final activation.
    /// </summary>
    void SelectNextScore(int i) {
        if (i >= objects.Count) {

            foreach(RectTransform r in objects) {
                r.gameObject.SetActive(true);
            }
            return;
        }
        StartCoroutine(AnimateObject(objects[i], new Callback(SelectNextScore), i));
    }

    IEnumerator AnimateObject(RectTransform score, Callback callback, int i) {
        score.gameObject.SetActive(true);
        score.localScale = Vector3.one * 2;
        // Timing uses real time, so the animation still runs when Time.timeScale is 0.
        lastTime = Time.realtimeSinceStartup;
        float timer = 0;
        while (timer <= animationTime) {
            float deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;

            // For example, with animationTime 0.3 and timer 0.15, SmoothStep gives 0.5, so the
            // scale is 1.5.
            score.localScale = Vector3.Lerp(Vector3.one * 2, Vector3.one, Mathf.SmoothStep(0, 1, timer / animationTime));

            timer += deltaTime;
            yield return null;
        }

        score.localScale = Vector3.one;

        float pauseEndTime = Time.realtimeSinceStartup + delay;
        while (Time.realtimeSinceStartup < pauseEndTime) {
            yield return 0;
        }

        callback(i + 1);
        
        
    }

}

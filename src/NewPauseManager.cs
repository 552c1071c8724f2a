/*
 * Freezes and resumes everything below this object in the hierarchy. Pause disables enabled
 * behaviours other than Generator, makes moving rigidbodies kinematic, pauses playing particle
 * systems and disables animators, recording each one in a list. UnPause runs a three-second
 * countdown on realtimeSinceStartup, so it keeps running whatever Time.timeScale is. Each tick
 * pops the text, and the music fades from half back to full volume. Afterwards only the recorded
 * items are restored and the lists are cleared. The static instance refers to the most recently
 * awakened manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class NewPauseManager : MonoBehaviour {
    private List<MonoBehaviour> behaviours;
    private List<Rigidbody> rigidbodies;
    private List<ParticleSystem> particles;
    private List<Animator> animators;
    private float lastTime;
    private int count;
    private bool isResuming;
    public bool canPause = true;
    bool isInit;
    public static NewPauseManager instance;
    [SerializeField]
    private Text countDownText;
    [SerializeField]
    private GameObject greyOut;
    [SerializeField]
    private float animationTime = 0.1f;
    [HideInInspector]
    public bool pause;

    void Awake() {
        instance = this;
        behaviours = new List<MonoBehaviour>();
        rigidbodies = new List<Rigidbody>();
        particles = new List<ParticleSystem>();
        animators = new List<Animator>();
    }

    /// <summary>
    /// Runs one full pause and resume cycle, then sets isInit, which OnApplicationFocus requires
    /// before it acts. The resume countdown keeps running after this method returns.
    /// </summary>
    public void Initialize() {
        Pause();
        UnPause();
        isInit = true;
    }

    public void DisablePause() {
        canPause = false;
    }

    public void EnablePause() {
        canPause = true;
    }

    public void Pause() {
        pause = true;
        if (MusicPlayer.instance != null) {
            MusicPlayer.instance.volumeMultiplier = 0.5f;
        }
        // PauseAll starts at the children, so the object holding this manager is never paused
        // itself.
        PauseAll(transform);
    }

    public void UnPause() {
        isResuming = true;
        StartCoroutine(WaitforResume());
    }

    /// <summary>
    /// Pauses Everyplay recording when focus is lost during play. Recording resumes when focus
    /// returns while paused and no countdown is running. Both cases need a living Character and a
    /// completed Initialize.
    /// </summary>
    public void OnApplicationFocus(bool focus) {
        if (!focus && !pause && !Character.instance.isDead && isInit) {
            Everyplay.PauseRecording();
        } else if (focus && !isResuming && pause && !Character.instance.isDead && isInit) {
            Everyplay.ResumeRecording();
        }
    }

    private IEnumerator WaitforResume() {
        countDownText.gameObject.SetActive(false);
        countDownText.gameObject.SetActive(true);
        greyOut.SetActive(true);
        yield return StartCoroutine(WaitForRealSeconds(3.0f, true));  // Wait 3 seconds
        countDownText.text = "Go";
        // The pause flag is cleared and objects are restored only after the countdown, so gameplay
        // stays frozen for the full three seconds.
        pause = false;
        isResuming = false;
        greyOut.SetActive(false);
        UnpauseAll();
        // The second wait passes changeCount false, so "Go" stays on screen for one second before
        // the text is emptied.
        yield return StartCoroutine(WaitForRealSeconds(1.0f, false));
        countDownText.text = string.Empty;
    }

    private IEnumerator WaitForRealSeconds(float time, bool changeCount = true) {
        float start = Time.realtimeSinceStartup;
        int lastCount = 0;
        while (Time.realtimeSinceStartup < start + time) {
            // Whole seconds left, rounded up: with time 3, elapsed 0.5 gives 3, elapsed 2.1 gives
            // 1, so the display reads 3, 2, 1.
            count = Mathf.CeilToInt(time - (Time.realtimeSinceStartup - start));
            // lastCount starts at 0, so the first frame always starts a pop, and each later change
            // of number starts another.
            if (count != lastCount) {
                StartCoroutine(AnimateObject(countDownText.rectTransform));
            }
            lastCount = count;
            if (changeCount) {
                countDownText.text = count.ToString();
            }
            // Only the three-second wait fades the music from 0.5 to 1.0 across its length. Every
            // wait ends by setting the multiplier to 1.
            if (MusicPlayer.instance != null && time == 3.0f) {
                MusicPlayer.instance.volumeMultiplier = Mathf.Lerp(0.5f, 1.0f, (Time.realtimeSinceStartup - start) / 3.0f);
            }
            yield return null;
        }
        if (MusicPlayer.instance != null) {
            MusicPlayer.instance.volumeMultiplier = 1.0f;
        }
    }

    private IEnumerator AnimateObject(RectTransform t) {
        t.gameObject.SetActive(true);
        // The text shrinks from double size to normal with SmoothStep easing over animationTime,
        // timed in real time.
        t.localScale = Vector3.one * 2.0f;
        float deltaTime = 0.0f;
        lastTime = Time.realtimeSinceStartup;
        float timer = 0.0f;
        while (timer <= animationTime) {
            deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            t.localScale = Vector3.Lerp(Vector3.one * 2.0f, Vector3.one, Mathf.SmoothStep(0.0f, 1.0f, timer / animationTime));
            timer += deltaTime;
            yield return null;
        }
        t.localScale = Vector3.one;
    }

    private void PauseAll(Transform transform) {
        for (int index = 0; index < transform.childCount; index++) {
            Transform child = transform.GetChild(index);

            foreach (MonoBehaviour m in child.GetComponents<MonoBehaviour>()) {
                // Behaviours that are already disabled are skipped, so resuming won't turn them
                // on. Generator components keep running.
                if (m.enabled && !(m is Generator)) {
                    m.enabled = false;
                    behaviours.Add(m);
                }
            }

            Rigidbody rigid = child.GetComponent<Rigidbody>();
            // Only non-kinematic bodies are frozen and recorded, so bodies that were already
            // kinematic stay kinematic after resume.
            if (rigid != null && !rigid.isKinematic) {
                rigid.velocity = Vector3.zero;  // Need to change velocity to 0 so rigidbodies will be frozen in air
                rigid.isKinematic = true;
                rigidbodies.Add(rigid);
            }

            ParticleSystem system = child.GetComponent<ParticleSystem>();
            if (system != null && system.isPlaying) {
                system.Pause();
                particles.Add(system);
            }

            Animator anim = child.GetComponent<Animator>();
            if (anim != null && anim.enabled) {
                anim.enabled = false;
                animators.Add(anim);
            }

            PauseAll(child);
        }
    }

    private void UnpauseAll() {
        // The null checks skip components destroyed while the game was paused.
        foreach (MonoBehaviour a in behaviours) {
            if (a != null) {
                a.enabled = true;
            }
        }
        behaviours.Clear();

        foreach (Rigidbody r in rigidbodies) {
            if (r != null) {
                r.isKinematic = false;
            }
        }
        rigidbodies.Clear();

        foreach (ParticleSystem p in particles) {
            if (p != null) {
                p.Play();
            }
        }
        particles.Clear();

        foreach (Animator an in animators) {
            if (an != null) {
                an.enabled = true;
            }
        }
        animators.Clear();
    }
}

/*
 * Flips a RawImage on and off every interval seconds until stopped, which leaves it hidden.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BlinkOnOff : MonoBehaviour {


    [SerializeField]
    private float interval;

    [SerializeField]
    private RawImage img;

    [HideInInspector]
    public bool blinking = false;


    public void StartBlink() {
        StartCoroutine(Blink());
        blinking = true;
    }

    public void StopBlink() {
        // This stops every coroutine on the component, not only the blink loop.
        StopAllCoroutines();
        img.enabled = false;
        blinking = false;
    }

    IEnumerator Blink() {
        while (true) {
            img.enabled = !img.enabled;
            yield return new WaitForSeconds(interval);
        }
        
    }

}

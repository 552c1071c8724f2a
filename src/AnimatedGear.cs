/*
 * A gear icon spawns near its starting point, flies to a target UI element while popping in and
 * out, then adds its value to a counter and destroys itself. Start scatters and hides it. Update
 * drives a one-second flight from a single timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatedGear : MonoBehaviour {

    public CurrencyCounter gearCounter;

    public GearCounterAnimator counterAnimator;

    private Vector3 startPos;
    private RectTransform rectTransform;
    public RectTransform target;
    private float lerpTimer;

    public int value = 1;

	// Use this for initialization
	void Start () {
        rectTransform = GetComponent<RectTransform>();
	    // Integer Random.Range excludes its maximum, so each axis shifts by -100 to 99 units.
	    rectTransform.position += Vector3.right * Random.Range(-100, 100);
        rectTransform.position += Vector3.up * Random.Range(-100, 100);
        startPos = transform.position;
        rectTransform.localScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
        lerpTimer += Time.deltaTime;

        rectTransform.position = Vector3.Lerp(startPos, target.position, Mathf.SmoothStep(0, 1, lerpTimer));
        
        // sin(timer·π) gives scale 0 at the start, 1 at 0.5 s and nearly 0 at 1 s, so the gear
        // grows and then shrinks.
        rectTransform.localScale = Vector3.one * Mathf.Sin(lerpTimer * 3.14f);

        if(lerpTimer >= 1f)
        {
            gearCounter.amountToDisplay += value;
            counterAnimator.Animate();
            Destroy(gameObject);
        }
	}
}

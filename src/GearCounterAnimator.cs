/*
 * Gives the counter a quick pulse. Animate starts growing it toward 1.1 scale unless it is already
 * shrinking back. Update moves lerpTimer by 20 per second, so each half of the pulse takes about
 * 0.05 s. When the timer reaches 1 the element starts shrinking, and at 0 it stops with the timer
 * reset.
 */
using UnityEngine;

public class GearCounterAnimator : MonoBehaviour
{
    bool lerping = false;
    bool lerpingBack;
    float lerpTimer;
    RectTransform rect;

    // Use this for initialization
    void Start()
    {
        rect = GetComponent<RectTransform>();
    }

    public void Animate()
    {
        if (!lerpingBack)
        {
            lerping = true;
        }
    }
	// Update is called once per frame
	void Update ()
    {
        if(lerping || lerpingBack)
        {
            if (lerping)
            {
                lerpTimer += Time.deltaTime * 20;
            }
            if (lerpingBack)
            {
                lerpTimer -= Time.deltaTime * 20;
            }
            rect.localScale = Vector3.Lerp(Vector3.one, new Vector3(1.1f, 1.1f, 1.1f), Mathf.SmoothStep(0, 1, lerpTimer));

            if (lerpTimer >= 1)
            {
                lerping = false;
                lerpingBack = true;
            }

            if (lerpTimer <= 0 && lerpingBack)
            {
                lerpingBack = false;
                lerpTimer = 0;
            }
        }
	}
}

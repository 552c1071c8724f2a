/*
 * Makes an idle character play a random gesture every few seconds, then blend back to Idle just
 * before the gesture ends. Update either counts toward the next gesture or times the one playing,
 * and playingAnim chooses which.
 */
using UnityEngine;

public class RandomCharacterAnimation : MonoBehaviour {

    private Animator animator;
    private float timer;
    private float animTimer;
    private float interval;
    private enum animations
    {
        Idle_CheckTime,
        Idle_Wave,
        Idle_Smoking,
        Idle_SexyDance
    }

    private float animLength;
    private bool playingAnim;

	// Use this for initialization
	void Start () {
        animator = GetComponentInChildren<Animator>();
        // With integer arguments the maximum is exclusive, so the wait is a whole number from 5 to
        // 19 seconds.
        interval = Random.Range(5,20);
    }
	
	// Update is called once per frame
	void Update () {
        if (!playingAnim)
        {
            timer += Time.deltaTime;
            if (timer >= interval)
            {
                RandomAnimation();
                timer = 0;
            }
        }
        else
        {
            animTimer += Time.deltaTime;
            // Starting the 0.2 s cross-fade 0.4 s early lets Idle finish blending before the
            // clip's end.
            if (animTimer >= animLength - 0.4f)
            {
                animator.CrossFade("Idle", 0.2f);
                animTimer = 0;
                playingAnim = false;
            }
        }
	}

    private void RandomAnimation()
    {
        var values = System.Enum.GetValues(typeof(animations));
        animations randomAnimation = (animations)values.GetValue(Random.Range(0, values.Length));

        animator.CrossFade(randomAnimation.ToString(), 0.2f);
        interval = Random.Range(5, 20);
        animLength = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
        playingAnim = true;
    }
}

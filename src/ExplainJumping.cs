/*
 * Slows game time while this car is within 25 units of otherCar and eases it back to normal when
 * the car moves away. Once the car's AICarBase is gone, the effect stops for good and the
 * checkpoint's reset flag is cleared.
 */
using UnityEngine;

public class ExplainJumping : MonoBehaviour
{
    [SerializeField] private Transform otherCar;

    private float lerpTimer;
    private AICarBase carController;

    private bool jumped;

    [SerializeField]
    private TutorialCheckpoint checkpoint;

    private void Start()
    {
        carController = GetComponent<AICarBase>();
    }

    private void Update()
    {
        if(!jumped)
        {
            // A destroyed AICarBase compares equal to null in Unity, so losing the controller ends
            // the slow-down.
            if(carController == null)
            {
                jumped = true;
                checkpoint.reset = false;
            }
            if (Vector3.Distance(transform.position, otherCar.position) < 25)
            {
                Time.timeScale = Mathf.Lerp(1f, 0.1f, lerpTimer);
                // Scaling the physics step with timeScale keeps the physics steps per frame
                // steady; for example, a 0.1 time scale gives 0.002 s steps.
                Time.fixedDeltaTime = 0.02f * Time.timeScale;
                lerpTimer += Time.deltaTime * 3;
            }
            else
            {
                Time.timeScale = Mathf.Lerp(1f, 0.1f, lerpTimer);
                Time.fixedDeltaTime = 0.02f * Time.timeScale;
                lerpTimer -= Time.deltaTime * 3;
            }

            lerpTimer = Mathf.Clamp01(lerpTimer);
        }
    }
}

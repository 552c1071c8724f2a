/*
 * Pedestrian that walks by animation and turns at CitizenWaypoint triggers, picking a random
 * allowed direction. When hit by a Car or CowCatcher collider it swaps the animation for the
 * ragdoll bones and plays a hit sound. On the first hit it scores 200 if the car is the player's.
 * A coroutine marks it isInvisible once the camera has passed it. CitizenController then returns
 * it to the pool and calls Reset on reuse.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider))]
public class Citizen : MonoBehaviour {

    public CitizenWaypoint.Directions currentDirection;
    float length;

    public bool isInvisible;

    Animator animator;

    [SerializeField]
    bool changedDirection = false;

    [SerializeField]
    GameObject bones;

	Rigidbody rBody;

	bool wasHit = false;

	[SerializeField]
	AudioClip[] hitSounds = null;

    [SerializeField]
    float despawnOffset = 100f;

    // Use this for initialization
    void Start () {
        // World-space depth of the collider. The camera must be this far past the citizen before
        // it counts as invisible.
        length = GetComponent<BoxCollider>().bounds.size.z;

        animator = GetComponent<Animator>();
        animator.SetFloat("Speed_f", Random.Range(0.4f, 0.5f));

        rBody = GetComponentInChildren<Rigidbody>();
        bones.SetActive(false);

        StartCoroutine(UpdateCoroutine());
	}

    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (isActiveAndEnabled)
            {
                // Checked every 0.2 s. Only Reset clears the flag again.
                if (Camera.main.transform.position.z - length > transform.position.z)
                {
                    isInvisible = true;
                }
            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    void Idle()
    {
        
    }

    public void ChangeDirection()
    {
        // Maps the direction to a yaw: FORWARD 0 (facing +z), BACK 180, LEFT -90, RIGHT 90.
        switch (currentDirection)
        {
            case CitizenWaypoint.Directions.FORWARD:
                transform.rotation = Quaternion.Euler(0, 0, 0);
                break;

            case CitizenWaypoint.Directions.BACK:
                transform.rotation = Quaternion.Euler(0, 180, 0);
                break;

            case CitizenWaypoint.Directions.LEFT:
                transform.rotation = Quaternion.Euler(0, -90, 0);
                break;

            case CitizenWaypoint.Directions.RIGHT:
                transform.rotation = Quaternion.Euler(0, 90, 0);
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Car" || other.tag == "CowCatcher")
        {
            // The ragdoll switch happens on every hit, but scoring happens only on the first.
            animator.enabled = false;
            bones.SetActive(true);

			if (!wasHit)
			{ 
				// Scores when the hitting collider, or its parent, has CarInput.
				if (other.GetComponent<CarInput>() != null  || 
		           (other.transform.parent != null && other.transform.parent.GetComponent<CarInput>() != null))
				{
                        ScoreSystem.AddPedestriansScore(200);
				}
			}

			wasHit = true;

			SFXPlayer.Play(hitSounds);
        }
    }

    public void Reset()
    {
        // Skipped before Start has assigned the animator. Start then does the same setup itself.
        if(animator && bones)
        {	
	        animator.enabled = true;
	        bones.SetActive(false);

	        isInvisible = false;
	        wasHit = false;
	        animator.SetFloat("Speed_f", Random.Range(0.4f, 0.5f));

	        // Deactivation stopped the earlier coroutine, so reuse needs a new one.
	        StartCoroutine(UpdateCoroutine());
	    }
    }

    void OnTriggerStay(Collider other)
    {
        CitizenWaypoint waypoint = other.gameObject.GetComponent<CitizenWaypoint>();

        if (waypoint != null && changedDirection == false)
        {
            // Turns only within 0.5 units of the waypoint's center, and only once per visit.
            // OnTriggerExit re-arms it.
            if ((other.transform.position - transform.position).magnitude < 0.5)
            {
                currentDirection = waypoint.allowedDirections[Random.Range(0, waypoint.allowedDirections.Length)];
                ChangeDirection();
                changedDirection = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        CitizenWaypoint waypoint = other.gameObject.GetComponent<CitizenWaypoint>();

        if (waypoint != null)
        {
            // Leaving any waypoint allows the next one to turn the citizen.
            changedDirection = false;
        }
    }
}

/*
 * Records the player car's path during the first tutorial stage. When the car hits this trigger,
 * the car is rewound back along that path and the score is reset. The path is a static list shared
 * by every instance. Only the Start that finds it null begins recording, and OnDestroy drops it so
 * a later load starts afresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResetTrigger : MonoBehaviour {

    private Transform target;
    private static List<Vector3> positions;

    void Start()
    {
        target = Character.instance.currentCarMovement.transform;
        if(positions == null)
        {
            positions = new List<Vector3>();
            StartCoroutine(Record());
        }
    }

    void OnEnable()
    {
        if(positions != null) positions.Clear();
    }

    void OnDestroy()
    {
        // The path belongs to this visit of the scene; the next visit records its own.
        positions = null;
    }

    IEnumerator Record()
    {
        while (Tutorial.instance.currentStage == 0)
        {
            positions.Add(target.localPosition);
            // Samples every 0.2 s, while Reset moves through 5 segments per second, so playback
            // runs at about recording speed.
            yield return new WaitForSeconds(0.2f);
        }
    }

    IEnumerator Reset()
    {
        // Needs at least one recorded point; walks from newest to oldest, e.g. three points go p2,
        // p1, p0, and the loop ends at -1.
        int currentPosition = positions.Count - 1;
        Vector3 startPosition = target.localPosition;
        Vector3 targetPosition = positions[currentPosition];

        float timer = 0f;

        target.GetComponent<CarInput>().enabled = false;
        target.GetComponent<CarMovement>().enabled = false;
        // Input, movement and physics are switched off so nothing fights the position being set
        // each frame.
        target.GetComponent<Rigidbody>().isKinematic = true;

        while (currentPosition >= 0)
        {
            target.localPosition = Vector3.Lerp(startPosition, targetPosition, timer);
            timer += Time.deltaTime * 5;

            if ( timer >= 1f )
            {
                startPosition = target.localPosition;
                currentPosition--;
                if( currentPosition >= 0) targetPosition = positions[currentPosition];
                // Carries one frame's progress into the next segment instead of restarting that
                // segment at zero.
                timer = Time.deltaTime * 5;
            }

            yield return null;
        }


        yield return new WaitForSeconds(0.5f);
        target.GetComponent<CarInput>().enabled = true;
        target.GetComponent<CarMovement>().enabled = true;
        target.GetComponent<Rigidbody>().isKinematic = false;

        positions.Clear();
        // Seeds the new path with the spot the car was rewound to, so a later rewind ends there.
        positions.Add(target.localPosition);

        ScoreSystem.ResetScore();
    }

    void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.GetComponent<CarInput>() != null)
        {
            StartCoroutine(Reset());
        }
    }
}

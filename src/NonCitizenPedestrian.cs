/*
 * Scores 200 pedestrian points if the first Car-tagged body to hit it has CarInput. Any later hit
 * scores nothing.
 */
using UnityEngine;

public class NonCitizenPedestrian : MonoBehaviour {
    bool wasHit = false;

    void OnCollisionEnter(Collision collision)
    {
        Transform other = collision.transform;

        if (other.tag == "Car")
        {
            if (!wasHit)
            {
              if (other.GetComponent<CarInput>() != null)
                  ScoreSystem.AddPedestriansScore(200);
            }

            wasHit = true;
        }
    }
}

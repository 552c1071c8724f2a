/*
 * Flies a fired missile along world z, starting just below the player car's speed and speeding up,
 * and destroys it on contact. A car that is hit directly or through a child collider is exploded
 * through its CarHealth. Any other hit spawns an explosion and pushes nearby bodies without
 * CarInput away, tagging them "NoDamage".
 */
using UnityEngine;

public class Missile : MonoBehaviour {

    [SerializeField]
    private float acceleration; //m/s
    private float velocity; //m/s

    [SerializeField]
    private GameObject explosionPrefab;

    private Rigidbody rigidbody;

	void Start () {
        // With the car at 20 m/s and acceleration 10, the missile starts at 19 m/s and is near 29
        // m/s one second later.
        velocity = Character.instance.currentCarMovement.velocity - 1f;
        rigidbody = GetComponent<Rigidbody>();
        transform.Translate(Vector3.up);
	}

    void Update()
    {
        velocity += acceleration * Time.deltaTime;
        // Replaces the body's velocity every frame, so only this z motion remains whatever gravity
        // or collisions do.
        rigidbody.velocity = new Vector3(0f, 0f, velocity);
    }

    void Explode(GameObject target)
    {
        CarHealth targetHealth = target.GetComponent<CarHealth>();

        if (targetHealth != null)
        {
            targetHealth.Explode();
            Destroy(gameObject);
        }
        else if(target.transform.parent != null && target.transform.parent.GetComponent<CarHealth>() != null)
        {
            target.transform.parent.GetComponent<CarHealth>().Explode();
            Destroy(gameObject);
        }
        else
        {
            GameObject explosionInstance = Instantiate(explosionPrefab, transform.position, Quaternion.identity) as GameObject;
            // Parented to the missile's parent, so it stays in that hierarchy after the missile is
            // gone.
            explosionInstance.transform.parent = this.transform.parent;

            float radius = 24f;
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius);
            foreach (Collider hitCollider in hitColliders)
            {
                Rigidbody rb = hitCollider.GetComponent<Rigidbody>();
                if (rb != null && !rb.GetComponent<CarInput>())
                {
                    rb.mass = Mathf.Clamp(rb.mass, 5f, 10f);
                    rb.AddExplosionForce(25000f, transform.position, radius);
                    rb.tag = "NoDamage";
                }
            }

            Destroy(gameObject);
        }
    }

    void OnCollisionStay(Collision collision)
    {
        Explode(collision.gameObject);
    }
}

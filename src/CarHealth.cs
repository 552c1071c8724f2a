using UnityEngine;

/// <summary>
/// Health of a car. A collision with a body (anything with a rigidbody: cars, debris, walkers)
/// costs its impact speed, except while collisions are ignored, from objects tagged "NoDamage", for
/// police cars, and for the player with GodMode 1. Static scenery such as the road costs nothing.
/// At zero or below, which others may also set directly, the car smokes, burns and is killed, and
/// a player's car ends the run.
/// </summary>
public class CarHealth : MonoBehaviour {

    public float startCarHealth = 100;
    [HideInInspector]
    public float carHealth;
    public bool isPolice = false;
    /// <summary>
    /// Set on the car the player rides; a car with CarInput counts as the player's too.
    /// </summary>
    public bool playerHealth = false;

    private float ignoreTimer;
    private bool dead = false;

    void Awake()
    {
        carHealth = startCarHealth;
    }

    void Update()
    {
        ignoreTimer -= Time.deltaTime;
        if (carHealth <= 0)
        {
            Die();
        }
    }

    public void Repair()
    {
        carHealth = startCarHealth;
    }

    public void IgnoreCollision(float seconds)
    {
        ignoreTimer = seconds;
    }

    public void Explode()
    {
        carHealth = -1;
        Die();
        GetComponent<Rigidbody>().AddExplosionForce(25000f, transform.position + Vector3.down, 20f);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (dead || ignoreTimer > 0 || isPolice || collision.gameObject.tag == "NoDamage")
            return;
        if (collision.collider.GetComponentInParent<Rigidbody>() == null)
            return;
        if (IsPlayer() && PlayerPrefs.GetInt("GodMode", 0) == 1)
            return;
        carHealth -= collision.relativeVelocity.magnitude;
    }

    bool IsPlayer()
    {
        return playerHealth || GetComponent<CarInput>() != null;
    }

    void Die()
    {
        if (dead)
            return;
        dead = true;
        bool player = IsPlayer();
        if (ParticleManager.instance != null)
        {
            ParticleManager.instance.SpawnSmoke(transform.position).transform.parent = transform;
            ParticleManager.instance.SpawnFire(transform.position).transform.parent = transform;
        }
        CarMovement movement = GetComponent<CarMovement>();
        if (movement != null)
        {
            movement.Kill();
        }
        if (player && Character.instance != null)
        {
            Character.instance.Die();
        }
    }
}

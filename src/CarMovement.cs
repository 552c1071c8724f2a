/*
 * Drives a car by writing its Rigidbody velocity directly, from a scalar forward speed and a
 * sideways drift value, rather than applying forces. FixedUpdate adds throttle-scaled power and
 * turns input into drift. Update decays both values, builds the velocity, pins the car to y = 0
 * and tilts the visual mesh. Collisions add a fading knock-back and a short sideways bounce.
 * Power-ups (nitro, shield, magnet) run as coroutines that overwrite CarHealth or coin positions
 * each frame, and each instance stays in CarBucket.instance.allCars from Start until OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class CarMovement : MonoBehaviour
{
    /// <summary>
    /// Extra power added per physics step while the Nitro coroutine runs; Nitro sets it to 4 and
    /// back to 0 when it ends, and PlayerGotInCar also zeroes it.
    /// </summary>
    private float nitro = 0;
    /// <summary>
    /// Seconds left on the current nitro. It is above zero only while Nitro runs, which
    /// ActivateNitro uses to extend a boost instead of stacking a second one.
    /// </summary>
    private float nitroTime = 0;
    public float velocity;
    [SerializeField,Range(-1,1)]public float inputX;
    /// <summary>
    /// Sideways drift, built up from inputX in FixedUpdate and decayed in Update; a positive value
    /// moves the car along -transform.right.
    /// </summary>
    private float direction = 0;

    private Rigidbody rigidbody;
    public Transform carMesh;
    public float power = 1;
    [SerializeField, Range(0, 99.9f)]
    private float friction = 1;
    [SerializeField]
    public float steeringPower = 10;
    [SerializeField, Range(0, 99.9f)]
    private float forceFeedback = 10;

    public GameObject nos;

    private Vector3 leftRot = new Vector3(0, -20, -10);
    private Vector3 rightRot = new Vector3(0, 20, 10);

    /// <summary>
    /// Knock-back from the last car collision, added to the velocity every frame and faded in
    /// Update.
    /// </summary>
    private Vector3 relativeCollisionVelocity;
    
    private float lerp = 0.5f;

    public bool usedByPlayer = false;
    public bool isStartCar = false;
    [Range(0, 1)]
    public float throttle = 0.5f;

    [SerializeField]
    private PhysicMaterial bouncyMaterial;
    private bool bouncing = false;
    private float bounceMultiplier = 3;
    private int bounceDirection;


    [HideInInspector]
    public bool isDead;
    [HideInInspector]
    public AICarBase aICar;

    private bool fuelWasCalculated = false;

    private bool isStart = true;
    public bool rotating = false;

    /// <summary>
    /// The registration in CarBucket pairs with the removal in OnDestroy. When both AI components
    /// exist, the AICarPolice one is stored because it is assigned last.
    /// </summary>
    void Start()
    {
        CarBucket.instance.allCars.Add(this);
        rigidbody = GetComponent<Rigidbody>();
        if (nos != null)
        {
            nos.SetActive(false);
        }

        velocity = 0;
        if(usedByPlayer == false)
        {
            isStart = false;
            if (GetComponent<AICarBase>() != null)
            {
                aICar = GetComponent<AICarBase>();
            }
            if (GetComponent<AICarPolice>() != null)
            {
                aICar = GetComponent<AICarPolice>();
            }
        }
    }
    /// <summary>
    /// Keeps rotating true for two seconds, matching the straightening animation that
    /// Character.GetInCar starts; ActivateNitro waits while it is set.
    /// </summary>
    public IEnumerator StartRotate()
    {
        rotating = true;
        yield return new WaitForSeconds(2f);
        rotating = false;
    }
    void OnCollisionEnter(Collision collision)
    {
        if (usedByPlayer == false)
        {
            // Only AI cars react here: the bounce material gets low bounciness and high friction,
            // and the knock-back is capped at magnitude 140.
            if (collision.transform.tag == "Car" || collision.transform.tag == "CowCatcher")
            {
                bouncyMaterial.bounciness = .2f;
                bouncyMaterial.dynamicFriction = 13;
                bouncyMaterial.staticFriction = 5;
                relativeCollisionVelocity = collision.relativeVelocity;
                relativeCollisionVelocity = Vector3.ClampMagnitude(relativeCollisionVelocity, 140);

                // The shake only happens when a Character rides this car as a child; a capped 140
                // hit gives strength 0.14.
                if (GetComponentInChildren<Character>() != null)
                {
                    CameraShake.Parkinsons((relativeCollisionVelocity.magnitude / 1000), 0.003f);
                }

            }
        }
        // Unity names a collider's own copy of a material with an " (Instance)" suffix, so this
        // matches colliders whose material was copied from bouncyMaterial.
        if (collision.collider.material.name == bouncyMaterial.name + " (Instance)")
        {
            if (usedByPlayer)
            {
                bouncyMaterial.bounciness = 1;
                bouncyMaterial.dynamicFriction = 0;
            }

            // Pushes away from the other object: if it lies at a larger x the bounce goes left
            // (-1), otherwise right.
            bounceDirection = collision.transform.position.x > transform.position.x ? -1 : 1;
            
            bouncing = true;
            StartCoroutine(Bounce());
        }
    }
    /// <summary>
    /// The timer grows by five times deltaTime, so the bounce lasts about 0.2 s. The sideways push
    /// shrinks linearly from full to zero, and the car also gets a small fixed forward nudge each
    /// frame. While bouncing, Update stops writing rigidbody.velocity, so this Translate is not
    /// overridden.
    /// </summary>
    IEnumerator Bounce()
    {
        float timer = 0;
        while(timer < 1)
        {
            transform.Translate(Vector3.right * bounceDirection * (1 - timer) * Time.deltaTime * bounceMultiplier + Vector3.forward * .1f);
            timer += Time.deltaTime * 5f;
            yield return null;
        }
        bouncing = false;
    }

    void FixedUpdate()
    {
        if (NewPauseManager.instance != null && NewPauseManager.instance.pause == true) return;

        // With power 1 and throttle 0.5 this adds 0.5 per step; during nitro (nitro 4) it adds
        // 2.5.
        velocity += ((power + nitro) * throttle); //Add speed
        // Steering scales with speed up to 43, so at full input and steeringPower 10 the drift
        // changes by at most 4.3 per step. Below speed 1, input is ignored.
        if (velocity >= 1) //Normal steering
        {
            direction -= (0.01f * Mathf.Clamp(velocity, 0, 43)) * steeringPower * inputX;
        }
    }

    void Update()
    {
        if (NewPauseManager.instance != null && NewPauseManager.instance.pause == true) return;

        // Both decays scale with frame time. With forceFeedback 10 and deltaTime 0.02 the drift
        // keeps 80% per frame; with friction 1 the speed keeps 98%.
        direction *= 1 - forceFeedback * Time.deltaTime; //FFB logic
        velocity *= 1 - friction * Time.deltaTime; //Reducing speed over time

        if (bouncing == false)
        {
            rigidbody.velocity = transform.forward * velocity + transform.right * -direction + relativeCollisionVelocity; //Real life car movement done in code
        }

        if (!isDead)
        {
            // Y is held at zero only for living cars; Killed sets isDead, after which the car can
            // leave the plane.
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }

        // Together with the check at the end of Update, the speed ends each frame between 0 and
        // 120.
        velocity = Mathf.Clamp(velocity, -20, 120);

        relativeCollisionVelocity *= .99f; //Reducing the relative collision velocty
        // The x part therefore keeps 0.99 × 0.95 ≈ 94% per frame, so sideways knock-back fades
        // faster than forward.
        relativeCollisionVelocity.x *= .95f;
        
        // For AI cars the tilt follows drift. For the player it follows inputX × 0.5 × speed
        // across -21.5..21.5, so full input reaches full tilt at speed 43.
        if (aICar) //If the car is an enemy car, use automatic steering
        {
            // Maps drift to 0..1: drift 0 gives 0.5 (level mesh), -21.5 gives 1 (full rightRot)
            // and 21.5 gives 0 (full leftRot). Smootherstep clamps anything outside that range.
            lerp = (-direction + 21.5f) / 43;
            carMesh.localRotation = Quaternion.Euler(Vector3.Lerp(leftRot, rightRot, Smootherstep(0, 1, lerp))); 
        }
        else  //Otherwise, use player input for the mesh
            carMesh.localRotation = Quaternion.Euler(Vector3.Lerp(leftRot, rightRot, Smootherstep(-21.5f, 21.5f, inputX * .5f * velocity))); 
        

        if (nos != null)
        {
            nos.SetActive(false);
        }

        if(velocity < 0)
        {
            velocity = 0;
        }
    }

    public void OnDestroy()
    {
        CarBucket.instance.allCars.Remove(this);
    }
    /// <summary>
    /// Reached through the BroadcastMessage in Character.GetInCar.
    /// </summary>
    void PlayerGotInCar()
    {
        nitro = 0;
    }

    void Killed()
    {
        isDead = true;
        gameObject.AddComponent<DestroyWhenOffscreen>();
    }
    /// <summary>
    /// While the car is straightening, this method retries itself one second later. A second
    /// activation during nitro only resets the remaining time to 4 s.
    /// </summary>
    public void ActivateNitro()
    {
        if (rotating)
        {
            Invoke("ActivateNitro", 1f);
            return;
        }

        if (nitroTime > 0)
        {
            nitroTime = 4;
        }
        else
        {
            StartCoroutine(Nitro());
        }
    }

    /// <summary>
    /// Health is held at infinity for 5 s, like during nitro.
    /// </summary>
    public void ActivateShield()
    {
        StartCoroutine(Shield());
    }

    /// <summary>
    /// Forces health to infinity every frame for 5 s, then sets it to startCarHealth, not to the
    /// value it had before.
    /// </summary>
    IEnumerator Shield()
    {
        CarHealth health = GetComponent<CarHealth>();
        for (float timer = 0; timer < 5; timer += Time.deltaTime)
        {
            health.carHealth = Mathf.Infinity;
            yield return null;
        }
        health.carHealth = health.startCarHealth;
    }

    /// <summary>
    /// For 5 s, coins within 15 units are pulled toward the cow catcher, or the car without one.
    /// </summary>
    public void ActivateMagnet()
    {
        StartCoroutine(Magnet());
    }

    IEnumerator Magnet()
    {
        // foreach over a Transform visits direct children only; the last one tagged CowCatcher
        // becomes the target.
        Transform target = transform;
        foreach (Transform child in transform)
        {
            if (child.tag == "CowCatcher") target = child;
        }
        for (float timer = 0; timer < 5; timer += Time.deltaTime)
        {
            foreach (Coin coin in FindObjectsOfType<Coin>())
            {
                // Each frame, a coin within 15 units moves 10 × deltaTime of the remaining gap,
                // about 16% at 60 fps.
                if (Vector3.Distance(coin.transform.position, target.position) < 15)
                    coin.transform.position = Vector3.Lerp(coin.transform.position, target.position, Time.deltaTime * 10);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Eases the main camera's field of view from start to end over the given seconds using
    /// SmoothStep, one step per frame.
    /// </summary>
    IEnumerator LerpFOV(float start, float end, float time)
    {
        float timer = 0;
        while (timer < time)
        {
            Camera.main.fieldOfView = Mathf.SmoothStep(start, end, timer / time);
            timer += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// The view widens to 80 over 1 s and eases back once under 1.5 s remain. If ActivateNitro
    /// resets the time to 4 after that, the next frame widens it again from the current value.
    /// Every frame it also stops police chasing, keeps nitro at 4 and holds health at infinity.
    /// Health returns to startCarHealth half a second after the boost ends.
    /// </summary>
    IEnumerator Nitro()
    {
        CarHealth health = GetComponent<CarHealth>();
        float defaultCameraFOV = Camera.main.fieldOfView;
        StartCoroutine(LerpFOV(defaultCameraFOV, 80, 1f));
        bool lerpBack = false;
        bool lerp = false;
        nitroTime = 4;
        while (nitroTime > 0)
        {
            AICarPolice.chasing = false;
            nitro = 4;
            health.carHealth = Mathf.Infinity;
            if (nitroTime < 1.5 && lerpBack == false)
            {
                lerpBack = true;
                lerp = false;
                StartCoroutine(LerpFOV(80, defaultCameraFOV, 1f));
            }
            else if (nitroTime > 2.5 && lerpBack == true && !lerp)
            {
                lerpBack = false;
                lerp = true;
                StartCoroutine(LerpFOV(Camera.main.fieldOfView, 80, 1f));
            }
            nitroTime -= Time.deltaTime;
            yield return null;
        }
        nitro = 0;
        yield return new WaitForSeconds(.5f);
        health.carHealth = health.startCarHealth;
    }

    /// <summary>
    /// Removes input, AI and animation, frees every Rigidbody constraint and broadcasts Killed. The
    /// broadcast reaches this component's own Killed before Destroy(this) takes effect at the end
    /// of the frame, so isDead is set and DestroyWhenOffscreen is added.
    /// </summary>
    public void Kill()
    {
        Destroy(GetComponent<CarInput>());
        Destroy(GetComponent<AICarBase>());
        Destroy(GetComponent<AICarPolice>());
        Destroy(GetComponent<Animator>());

        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        BroadcastMessage("Killed", SendMessageOptions.DontRequireReceiver);
        Destroy(this);
    }
    /// <summary>
    /// Normalises t between from and to, clamps it to 0..1, then applies 6t⁵ − 15t⁴ + 10t³, which
    /// has zero slope at both ends; the midpoint returns 0.5.
    /// </summary>
    float Smootherstep(float from, float to, float t)
    {
        t = Mathf.Clamp((t - from) / (to - from), 0, 1);
        return t * t * t * (t * (t * 6 - 15) + 10);
    }
    /// <summary>
    /// Stops every coroutine on this component, including Nitro, Shield, Magnet and Bounce. This
    /// also happens when Character.LerpTo disables the car at the start of a leap.
    /// </summary>
    void OnDisable()
    {
        if (nos != null)
        {
            nos.SetActive(false);
        }

        StopAllCoroutines();
    }
}

/*
 * Police variant of the traffic car. The static chasing flag is raised by StartChase or by the
 * player's car hitting a police car. Every police car joins pursuit on its next loop pass while
 * the flag is up and leaves when it clears. In pursuit a car gets the player's car power plus 0.6,
 * full throttle, a siren sound and the sirens material. Pursuit replaces lane keeping with
 * steering toward the target, turns the car around when it faces -z behind the target, and eases
 * off when it is ahead. Outside pursuit the car drives like other traffic. EndPursuit restores
 * power, throttle and looks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AICarPolice : AICarBase
{
    bool isInPursuit = false;
    /// <summary>
    /// Shared by all police cars. Each loop pass compares it with that car's own isInPursuit.
    /// </summary>
    public static bool chasing = false;

    /// <summary>
    /// Shared. While true, every loop pass stops this car's siren AudioSource.
    /// </summary>
    public static bool mute = false;

    [SerializeField]
    Transform leftRaycastPos;
    [SerializeField]
    Transform frontRaycastPos;
    [SerializeField]
    Transform rightRaycastPos;
    [SerializeField]
    Transform rearRaycastPos;

    [SerializeField]
    Transform leftRaycastPos2;
    [SerializeField]
    Transform rightRaycastPos2;

    /// <summary>
    /// The player's car transform, taken when pursuit starts. While it is null, Pursuit does
    /// nothing.
    /// </summary>
    Transform target;

    AudioSource audioSource;

    [SerializeField]
    Material matSirens;
    [SerializeField]
    Material matNoSirens;

    bool triedRamming = false;

    /// <summary>
    /// While false, Move leaves inputX as Pursuit set it.
    /// </summary>
    bool stickToLane = true;

    float startPower;

    void Start()
    {
        // Must be set before base.Start so the base loop does not start alongside this one.
        isPolice = true;
        base.Start();

        mute = false;

        audioSource = GetComponent<AudioSource>();

        // Kept so EndPursuit can restore the original power. Saved before the loop starts, since
        // its first pass may already join a chase.
        startPower = GetComponent<CarMovement>().power;
		StartCoroutine(UpdateCoroutine ());
    }

    public static void StartChase()
    {
        // Only the first call plays the siren sound. Later calls while chasing change nothing.
        if (chasing == false)
        {
            chasing = true;
            mute = false;
            SFXPlayer.Play(PrefabPool.siren);
        }
    }

    /// <summary>
    /// A cycle takes five frames when not pursuing and four when pursuing. Move runs before the
    /// pursuit check, so Pursuit's steering reaches CarMovement only through UpdateInput at the end
    /// of the same cycle.
    /// </summary>
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (mute)
            {
                audioSource.Stop();
            }

            if (isActiveAndEnabled)
            {
                Move();

                if (chasing && isInPursuit == false)
                {
                    StartPursuit();
                }
                else if (chasing == false && isInPursuit)
                {
                    EndPursuit();
                }

                yield return null;

                // Reset after Move, so the next cycle's Move sees whatever value Pursuit leaves.
                stickToLane = true;

                if (!isInPursuit)
                {
                    CheckSides();
                    yield return null;
                    // Only cars not in pursuit are culled here. A pursuing car is culled only by
                    // Pursuit's 100-unit check.
                    Cull();
                }
                else
                {
                    Pursuit();
                }

                yield return null;
                UpdateBrake();
                yield return null;
                UpdateInput();
            }
            yield return null;
        }
    }

    /// <summary>
    /// Hides the base Move. With stickToLane off, inputX keeps the chase steering, which Pursuit
    /// already gave in the car's own terms.
    /// </summary>
    void Move()
    {
        if (stickToLane)
        {
            if (transform.position.x < (targetPos - 0.5f))
            {
                inputX = 0.4f;
            }
            else if (transform.position.x > (targetPos + 0.5f))
            {
                inputX = -0.4f;
            }
            else
            {
                inputX = 0.0f;
            }
    		
            if (transform.position.x < (targetPos + 0.5f))
            {
                if (transform.position.x > (targetPos - 0.5f))
                {
                    switchingLanes = false;
                }
            }
        }

        if (stickToLane && !rightSide)
        {
            inputX = -inputX;
        }
    }

    void PlayerGotInCar()
    {
        // The car no longer counts as police for CarHealth, and it drops its pursuit.
        GetComponent<CarHealth>().isPolice = false;
        EndPursuit();
    }

    void ScanForPlayer()
    {
        // Four 20-unit rays, one per side, each tilted by a random amount. Any hit starts pursuit,
        // and several hits start it again each time.
        Vector3 leftDir = -transform.right + transform.forward * Random.Range(-1.0f, 1.0f);
        if (RaycastForPlayer(leftRaycastPos.position, leftDir, 20))
        {
            StartPursuit();
        }

        Vector3 frontDir = transform.forward + transform.right * Random.Range(-1.0f, 1.0f);
        if (RaycastForPlayer(frontRaycastPos.position, frontDir, 20))
        {
            StartPursuit();
        }

        Vector3 rightDir = transform.right + transform.forward * Random.Range(-1.0f, 1.0f);
        if (RaycastForPlayer(rightRaycastPos.position, rightDir, 20))
        {
            StartPursuit();
        }

        Vector3 rearDir = -transform.forward + transform.right * Random.Range(-1.0f, 1.0f);
        if (RaycastForPlayer(rearRaycastPos.position, rearDir, 20))
        {
            StartPursuit();
        }
    }

    void StartPursuit()
    {
        // Without a current player car, power and target keep their previous values.
        if (Character.instance.currentCarMovement != null)
        {
            // Pursuit power is set relative to the player's car. For example, player power 2 gives
            // 2.6.
            GetComponent<CarMovement>().power = Character.instance.currentCarMovement.power + 0.6f;
            target = Character.instance.currentCarMovement.transform;
        }
        defaultThrottle = 1f;
        // This does not raise the shared chasing flag, so other cars do not join.
        isInPursuit = true;

        audioSource.Play();
        GetComponentInChildren<MeshRenderer>().material = matSirens;
    }

    void EndPursuit()
    {
        isInPursuit = false;
        // Throttle returns to a fixed 0.5.
        defaultThrottle = 0.5f;

        audioSource.Stop();
        GetComponentInChildren<MeshRenderer>().material = matNoSirens;
        // Restores the power saved in Start.
        GetComponent<CarMovement>().power = startPower;
    }

    void Pursuit()
    {
        if (target == null)
        {
            return;
        }

        // Adds the frame time on each call during pursuit.
        PrefabPool.swatCarProbability += Time.deltaTime;

        // Ramming
        if (transform.forward.z < 0 && transform.position.z < (target.position.z - 5))
        {
            // A car facing -z that has fallen more than 5 units behind the target is snapped to
            // face +z. The Rotate animation plays and the current lane x is mirrored, for example
            // 4.5 becomes -4.5. rightSide becomes true to match the new heading.
            transform.rotation = Quaternion.identity;
            GetComponent<Animator>().SetTrigger("Rotate");
            // Clamps the index so the lane write stays inside the list.
            if (currentLane > lanes.Count - 1)
            {
                currentLane = lanes.Count - 1;
            }
            lanes[currentLane] = -lanes[currentLane];
            rightSide = true;
        }
        else if (transform.forward.z > 0 && transform.position.z > (target.position.z + 6))
        {
            // More than 6 units ahead of the target gives a 0.1 s brake pulse.
            braking = true;
        }
        else if (transform.forward.z > 0 && transform.position.z > (target.position.z + 1f))
        {
            // Between 1 and 6 units ahead, the car eases to 0.4 throttle. Otherwise it runs at
            // full throttle.
            defaultThrottle = 0.4f;
        }
        else
        {
            defaultThrottle = 1f;
        }

        // Chase
        if (transform.position.z < (target.position.z + 15.0f) &&
            transform.position.z > (target.position.z - 15.0f))
        {
            // Within 15 units of the target along z, the car steers hard toward the target's x.
            stickToLane = false;

            if (transform.position.x < target.position.x)
            {
                inputX = 1.0f;
            }
            
            else
            {
                inputX = -1.0f;
            }

            // Toward the target in world x; a car facing the other way steers the other way.
            if (!rightSide)
            {
                inputX = -inputX;
            }
        }
        else
        {
            // Farther away, the car swerves only when blocked ahead. It steers -1 in its own terms
            // when at positive x in the last lane, otherwise +1. This steering is not mirrored for
            // facing.
            if (CheckForward())
            {
                if (transform.position.x > 0 && currentLane == lanes.Count - 1)
                {
                    inputX = -1.0f;
                }
                else
                {
                    inputX = 1.0f;
                }
            }
        }

        // Check for end of pursuit

        // The car drops out, and one left behind is culled at once, before the shared chasing flag
        // can start its pursuit again.
        if (Vector3.Distance(transform.position, target.position) > 100)
        {
            EndPursuit();
            Cull();
        }
    }

    void Killed()
    {
        // Only this car leaves pursuit. The shared chasing flag is untouched.
        EndPursuit();
    }

    bool CheckForPlayerLeft()
    {
        // Two 20-unit rays leave from two left points. One tilts slightly forward and the other
        // slightly back. The first hit on the player's car returns true.
        Vector3 left = -transform.right;

        if (RaycastForPlayer(leftRaycastPos.position, left + transform.forward * 0.2f, 20))
        {
            return true;
        }
        else if (RaycastForPlayer(leftRaycastPos2.position, left - transform.forward * 0.2f, 20))
        {
            return true;
        }

        return false;
    }

    bool CheckForPlayerRight()
    {
        // Mirror of CheckForPlayerLeft on the right side.
        Vector3 right = transform.right;

        if (RaycastForPlayer(rightRaycastPos.position, right + transform.forward * 0.2f, 20))
        {
            return true;
        }
        else if (RaycastForPlayer(rightRaycastPos2.position, right - transform.forward * 0.2f, 20))
        {
            return true;
        }

        return false;
    }

    
    void OnCollisionEnter(Collision collision)
    {
        // Collisions never start a chase in the MainMenu scene.
        if (Application.loadedLevelName == "MainMenu")
        {
            return;
        }

        // A hit from the player's car, or from a child collider of it, raises the shared flag for
        // all police cars and starts this car's pursuit at once.
        if (collision.transform.GetComponent<CarInput>() != null ||
            (collision.transform.parent != null && collision.transform.parent.GetComponent<CarInput>() != null))
        {
            AICarPolice.chasing = true;

            StartPursuit();
        }
    }

    /// <summary>
    /// Same test as the base version but drawn in blue. Base methods such as CheckForward still
    /// call the base version.
    /// </summary>
    bool RaycastForPlayer(Vector3 startPos, Vector3 direction, float length)
    {
        Debug.DrawLine(startPos, startPos + direction * length, Color.blue);
        RaycastHit hit;
        if (Physics.Raycast(startPos, direction, out hit, length))
        {
            if (hit.collider.tag == "Car" || hit.collider.tag == "CowCatcher")
            {
                if (hit.transform.GetComponent<CarInput>() != null)
                {
                    return true;
                }
            }
        }
        return false;
    }
}

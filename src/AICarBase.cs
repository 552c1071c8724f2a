/*
 * Drives a traffic car between lane x-positions. A coroutine spreads the work over several frames:
 * it steers toward targetPos, raycasts ahead and to the sides to choose a lane change or a short
 * stop, and writes throttle and steering into CarMovement. Lanes come from SetLanes, which
 * waypoint triggers call, or else default to the spawn x. The police subclass reuses the sensing
 * and braking but runs its own loop, which is why Start skips this loop when isPolice is set. Cars
 * far behind the camera or past the generated road are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AICarBase : MonoBehaviour {

    [Range(-1, 1)]
    protected float inputX = 0f;

    /// <summary>
    /// World x-positions of the lanes. currentLane indexes this list.
    /// </summary>
    protected List <float> lanes;
    protected int currentLane = 0;
    /// <summary>
    /// World x the car steers to. SwitchLane sets it to a lane x plus a random offset of up to 1.6
    /// either way.
    /// </summary>
    protected float targetPos;
    CarMovement carMovement;
    /// <summary>
    /// Set in Start from the car's orientation. When false, local right points toward world -x, so
    /// Move negates inputX.
    /// </summary>
    protected bool rightSide;

    /// <summary>
    /// Set by Stop. While true, UpdateBrake holds the car until stoppedTimer passes stopTime.
    /// </summary>
    bool stopped = false;
    float stoppedTimer;

    /// <summary>
    /// Gives a 0.1 s brake pulse at throttle -0.2. The police subclass sets it.
    /// </summary>
    protected bool braking = false;
    float brakeTimer;

    /// <summary>
    /// Distance ahead of the pivot at which the forward rays start.
    /// </summary>
    float carLength;

    float stopTime = 0.2f;

    protected bool switchingLanes = false;

    /// <summary>
    /// Written to CarMovement each cycle. UpdateBrake sets it from the stop, brake or default
    /// state.
    /// </summary>
    protected float throttle = 0.5f;

    protected bool isPolice = false;

	[SerializeField]
	AudioClip[] honkSounds = null;
	/// <summary>
	/// Stays true after the first honk, so CheckForward honks at most once per car.
	/// </summary>
	bool honkSoundIsPlaying = false;

    /// <summary>
    /// Cruising throttle. Start randomizes it between 0.4 and 0.6 so cars differ in pace.
    /// </summary>
    protected float defaultThrottle = 0.5f;

    /// <summary>
    /// When false, MainMenuCulling's fixed z-window replaces the camera-relative culling.
    /// </summary>
    public bool cull = true;

	// Use this for initialization
	protected void Start () {
        // Default lane
        if (lanes == null)
        {
            // A car that has had no SetLanes call before Start keeps its spawn x as its only lane,
            // with no random offset.
            lanes = new List<float>();
            lanes.Add(transform.position.x);
            targetPos = lanes[0];
        }

        carMovement = GetComponent<CarMovement>();

        // A car facing +z has its right along +x. A car turned 180 degrees has its right along -x.
        if (transform.right.x > 0)
        {
            rightSide = true;
        }
        else
        {
            rightSide = false;
        }

        BoxCollider c = GetComponent<BoxCollider>();
        // The forward rays start this far ahead of the pivot. For example, size.z 4 and center.z
        // 0.5 give 4.5.
        carLength = c.size.z + c.center.z;

        defaultThrottle = Random.Range(0.4f, 0.6f);

        // AICarPolice sets isPolice before calling this Start and starts its own loop instead.
        if (!isPolice)
            StartCoroutine(UpdateCoroutine());
	}

    /// <summary>
    /// One cycle spans three frames: Move, then sensing, braking and input, then culling. The
    /// trailing yield means a disabled car still waits a frame per pass instead of looping within
    /// one frame.
    /// </summary>
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (enabled)
            {
                Move();
                yield return null;
                CheckSides();
                UpdateBrake();
                UpdateInput();
                yield return null;

                if (cull)
                    Cull();
                else
                    MainMenuCulling();
            }
            yield return null;
        }
    }

    protected void Cull()
    {
        // Destroyed once it is 50 units behind the camera, or beyond the end z reported by
        // Generator.getEndOfChunk.
        if (transform.position.z < Camera.main.transform.position.z - 50)
        {
            Destroy(gameObject);
        }
        else if (transform.position.z > Generator.getEndOfChunk())
        {
            Destroy(gameObject);
        }
    }

    protected void MainMenuCulling()
    {
        // Main menu traffic is kept only inside a fixed z-window from -100 to 150.
        if (transform.position.z < -100 || transform.position.z > 150)
        {
            Destroy(gameObject);
        }
    }

    protected void Move()
    {
        // There is a dead zone of 0.5 around targetPos. With targetPos 3, x 2.2 gives 0.4 and x
        // 2.7 gives 0. A lane change counts as finished only inside that zone.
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

        // inputX is in the car's own terms, so a car facing -z steers the opposite way to reach
        // the same world x.
        if (!rightSide)
        {
            inputX = -inputX;
        }
    }

    protected void Stop()
    {
        stopped = true;
        // The timer restarts, so a Stop during a stop extends it.
        stoppedTimer = 0;

        // Each stop lasts a random 0.1 to 0.3 seconds.
        stopTime = Random.Range(0.1f, 0.3f);
    }

    protected void UpdateBrake()
    {
        // The states take priority in order: stopped, then braking, then cruising. velocity is the
        // value read by the previous UpdateInput.
        if (stopped)
        {
            // Reverse throttle is applied only while the car still moves forward, so a stopped car
            // does not back up.
            if (velocity > 0)
            {
                throttle = -0.2f;
            }
            else
            {
                throttle = 0;
            }

            stoppedTimer += Time.deltaTime;

            if (stoppedTimer > stopTime)
            {
                stopped = false;
                stoppedTimer = 0;

                // Sensing runs again right away when the stop ends, so a still-blocked car stops
                // again without ever getting throttle.
                CheckSides();
            }
        }
        else if(braking)
        {
            throttle = -0.2f;

            brakeTimer += Time.deltaTime;

            if (brakeTimer > 0.1f)
            {
                braking = false;
                brakeTimer = 0;
            }
        }
        else
        {
            throttle = defaultThrottle;
        }
    }

    /// <summary>
    /// Copied from CarMovement in UpdateInput and read by UpdateBrake.
    /// </summary>
    float velocity;

    protected void UpdateInput()
    {
        // Pushes this cycle's throttle and steering and reads the speed back. This is the only
        // place the AI talks to CarMovement.
        carMovement.throttle = throttle;
        carMovement.inputX = inputX;
        velocity = carMovement.velocity;
    }
        
    protected void SwitchLane(int lane)
    {
        // An out-of-range index leaves currentLane unchanged. CheckSides relies on this to tell
        // whether a side switch happened, for example on lane -1 or lane Count.
        if (lane >= lanes.Count || lane < 0)
        {
            return;
        }

        // A new random offset is drawn even when the lane index is unchanged.
        targetPos = lanes[lane] + Random.Range(-1.6f, 1.6f);
        currentLane = lane;
        switchingLanes = true;
    }

    public void SetLanes(List<float> lanes, int currentLane = -1)
    {
        // Stores the caller's list itself, not a copy, so every car given the same list sees the
        // same entries.
        this.lanes = lanes;

        // The default -1 keeps the car's present lane index.
        if (currentLane != -1)
        {
            this.currentLane = currentLane;
        }

        // If the index no longer fits, move to the outermost lane left (3 lanes with index 3 or 4
        // give lane 2). Otherwise there is a 10% chance to move out one lane, else the car stays.
        if (lanes.Count <= this.currentLane)
        {
            SwitchLane(lanes.Count - 1);
        }
        else if (lanes.Count > this.currentLane + 1 && Random.value > 0.9f)
        {
            SwitchLane(this.currentLane + 1);
        }
        else
        {
            SwitchLane(this.currentLane);
        }
    }

    protected void CheckSides()
    {
        // When the way ahead is blocked and no change is under way, the car tries lane +1 if the
        // right side is clear, then lane -1 if the left side is clear. It stops if its lane index
        // did not change, either because no side was clear or because that index is out of range.
        if (CheckForward())
        {
            int initialLane = currentLane;

            if (!switchingLanes)
            {
                if (!CheckRightSide())
                {
                    SwitchLane(currentLane + 1);
                }

                if (currentLane == initialLane)
                {
                    if (!CheckLeftSide())
                    {
                        SwitchLane(currentLane - 1);
                    }
                }
            }

            if (currentLane == initialLane)
            {
                Stop();
            }
        }

        // While the car is still moving sideways toward targetPos, it stops if the world side it
        // is moving toward is occupied. The side is world left when x is above the target and
        // world right when x is below it.
        if (transform.position.x > (targetPos + 0.5f))
        {
            if (CheckLeftSide())
            {
                Stop();
                return;
            }
        }
        else if (transform.position.x < (targetPos - 0.5f))
        {
            if (CheckRightSide())
            {
                Stop();
                return;
            }
        }

    }

    /// <summary>
    /// Two 5-unit rays start 1 unit to world -x and 1 unit up. One starts 1.2 units ahead along the
    /// car's forward, the other 1.2 units behind. Both are angled toward world left and +z.
    /// </summary>
    protected bool CheckLeftSide()
    {
        Vector3 pos = transform.position;
        pos -= Vector3.right;
        pos.y += 1;

        Vector3 pos2 = pos;
        pos += transform.forward * 1.2f;
        pos2 -= transform.forward * 1.2f;

        if (CheckForCar(pos, Vector3.left + Vector3.forward / 2, 5))
        {
            return true;
        }

        if (CheckForCar(pos2, Vector3.left + Vector3.forward / 2, 5))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Mirror of CheckLeftSide toward world +x.
    /// </summary>
    protected bool CheckRightSide()
    {
        Vector3 pos = transform.position;
        pos += Vector3.right;
        pos.y += 1;

        Vector3 pos2 = pos;
        pos += transform.forward * 1.2f;
        pos2 -= transform.forward * 1.2f;

        if (CheckForCar(pos, Vector3.right + Vector3.forward / 2, 5))
        {
            return true;
        }
            
        if (CheckForCar(pos2, Vector3.right + Vector3.forward / 2, 5))
        {
            return true;
        }
            
        return false;
    }

    /// <summary>
    /// Three 17-unit rays start carLength ahead and 1 unit up. One runs straight along the car's
    /// forward. The other two start one unit to either side and tilt outward by right/8.
    /// </summary>
    protected bool CheckForward()
    {
        Vector3 pos = transform.position;
        pos.y += 1;
        pos += transform.forward*carLength;

        Vector3 pos2 = pos;
        Vector3 pos3 = pos;

        pos += transform.right;
        pos2 -= transform.right;

        Vector3 angle = transform.forward + transform.right/8;
        Vector3 angle2 = transform.forward - transform.right/8;

        // A separate 20-unit straight ray honks when the first thing ahead is the player's car,
        // which is the one with CarInput.
        if (!honkSoundIsPlaying && honkSounds.Length > 0)
        {
            if (RaycastForPlayer(pos3, transform.forward, 20))
            {
                SFXPlayer.Play(honkSounds);
                honkSoundIsPlaying = true;
            }
        }

        if (CheckForCar(pos, angle, 17))
        {
            return true;
        }

        if (CheckForCar(pos2, angle2, 17))
        {
            return true;
        }

        if (CheckForCar(pos3, transform.forward, 17))
        {
            return true;
        }

        return false;
    }

    protected bool RaycastForPlayer(Vector3 startPos, Vector3 direction, float length)
    {
        // The yellow debug line shows in the Scene view only.
        Debug.DrawLine(startPos, startPos + direction * length, Color.yellow);
        RaycastHit hit;

        // Only the first hit counts. A nearer object of any other kind hides the player.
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

    protected bool CheckForCar(Vector3 startPos, Vector3 direction, float length)
    {
        Debug.DrawLine(startPos, startPos + direction * length, Color.red);
        RaycastHit hit;

        // Only the first collider hit counts. A hit on anything without these tags returns false.
        if (Physics.Raycast(startPos, direction, out hit, length))
        {
            if (hit.collider.tag == "Car" || hit.collider.tag == "CarPolice" || hit.collider.tag == "CowCatcher")
            {
                return true;
            }
        }

        return false;
    }

    protected void OnCollisionEnter(Collision collision)
    {
        // Police cars skip the crash response below.
        if (GetComponent<AICarPolice>() != null)
        {
            return;
        }

        if (collision.gameObject.tag == "Car")
        {
            // Hitting another Car hands this car to physics. Its own drive is disabled and all
            // rigidbody constraints are released.
            GetComponent<CarMovement>().enabled = false;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        }
    }
}

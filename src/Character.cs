/*
 * Runs the player character, who rides one car and leaps to others. Initialize binds it to its
 * parent car, and GetInCar makes that car player-driven. AutoJump picks the nearest car ahead and
 * LerpTo detaches the character and disables the old car. Update then moves the character along
 * the leap each frame, ending in SwitchCar on a landing or in Killed when the timer runs out.
 * After landing, the character stands on the roof until comboController.slomoTime passes, then
 * takes over that car. Die stores progress in ResetContainer and shows the lives dialog, whose
 * answer either reloads the scene or opens the score menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Character : MonoBehaviour {

    private ComboController comboController;
    private CameraFollower cameraFollower;

    [SerializeField]
    private Canvas canvas;
    /// <summary>
    /// True from LerpTo until the leap ends by landing, timeout or death.
    /// </summary>
    private bool jumping = false;
    private Vector3 startPos;
    private Vector3 targetPos;
    /// <summary>
    /// Car chosen by AutoJump; the leap aims at its current position.
    /// </summary>
    private CarMovement altTargetCar;
    [SerializeField]
    private float jumpTimerSpeed;
    /// <summary>
    /// Progress of the current leap, advanced by deltaTime × jumpTimerSpeed and reset to 0 whenever
    /// a leap ends.
    /// </summary>
    private float jumpTimer = 0;

    [SerializeField]
    private float jumpDistance = 15;
    [SerializeField]
    private GameObject currentCar;
    [SerializeField]
    private GameObject gameCanvas;

    [HideInInspector]
    public CarMovement currentCarMovement;

    public AudioClip[] impactDead;
    public AudioClip[] impactRoof;
    public AudioClip[] jumpingSound;

    /// <summary>
    /// Set in Awake, so the most recently awakened Character is the one other scripts reach.
    /// </summary>
    public static Character instance;
    public bool isDead = false;
    public static int baseContinueCost = 20;
    [SerializeField]
    private float carAccelerationSpeed = 0.009f;
    [SerializeField]
    private float minPlayerSpeed = 0.4f;
    [SerializeField]
    private float maxPlayerSpeed = 1.5f;
    private float speed = 0.09f;

    private Animator animator;

    /// <summary>
    /// True from takeoff until GetInCar runs after the standing time; while it is set, power does
    /// not ramp up.
    /// </summary>
    private bool standingOnCar = false;
    public float standingOnCarTimer = 0;
    private CarInput currentCarInput;

    public CarHealth currentCarHealth;

    [SerializeField]
    bool tutorial = false;

    [SerializeField]
    private GameObject livesDialog;
    private GameObject livesDialogInstance;
    private LivesOnDeath livesOnDeath;

    private bool waitForLivesResult = false;
    [SerializeField]
    private GameObject calculateScoreMenu;

    /// <summary>
    /// Speed handed to whichever car is driven. It ramps from minPlayerSpeed to maxPlayerSpeed and
    /// is carried over a continue through ResetContainer.power.
    /// </summary>
    private float power;
    /// <summary>
    /// Car prefab name without its clone suffix. It is set only in SwitchCar, so it is null until
    /// the first switch.
    /// </summary>
    private string currentCarName;
    public static bool isGold;
    /// <summary>
    /// Marks a leap started by AutoJump, which Update handles in its own branch.
    /// </summary>
    private bool altJump = false;

    private float defaultCameraFOV;

    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Needs Awake to have run and the character to be parented to a car; the camera's field of
    /// view at this moment is what later landings return to. After a continue
    /// (ResetContainer.hasReset), upgrades reload from file and power resumes. Otherwise police
    /// chasing and three achievements are reset.
    /// </summary>
    public void Initialize ()
    {
        defaultCameraFOV = Camera.main.fieldOfView;
        jumpDistance = Upgrades.instance.GetUpgradeValue(UpgradeType.Jumpdistance); 
        isGold = SecurePlayerPrefs.GetString("Character").Contains("Gold");
        cameraFollower = Camera.main.GetComponent<CameraFollower>();
        currentCar = transform.parent.gameObject;
        currentCarInput = currentCar.GetComponent<CarInput>();
        currentCarMovement = currentCar.GetComponent<CarMovement>();
        currentCarHealth = currentCar.GetComponent<CarHealth>();
        ResetObjectPositions.car = currentCar.transform;
        comboController = GetComponent<ComboController>();
        comboController.ResetCombo();
        power = minPlayerSpeed;
        animator = GetComponentInChildren<Animator>();
        animator.SetFloat("Speed_f", 0);
        if (ResetContainer.hasReset)
        {
            Upgrades.instance.LoadUpgradesFromFile();
            power = ResetContainer.power;
        }
        else
        {
            AICarPolice.chasing = false;
			Achievements.instance.ResetAchievement(AchievementType.Lucky); 
			Achievements.instance.ResetAchievement(AchievementType.PIMP);
            Achievements.instance.ResetAchievement(AchievementType.GearsOfCar);
        }
        GetInCar();
        // The saved steering preference replaces the car's own steeringPower, with 10 used when
        // none is saved.
        currentCarMovement.steeringPower = PlayerPrefs.GetFloat("SteeringPower", 10);
        currentCar.tag = "Car";
    }
    
    /// <summary>
    /// Order matters here. CarInput is destroyed and the car disabled (which also ends its
    /// coroutines through OnDisable) before the character moves up to the car's parent, so the old
    /// car stops steering and the leap starts from the character's place in that space.
    /// </summary>
    private void LerpTo(CarMovement car)
    {
        StartCoroutine(LerpFOV(Camera.main.fieldOfView, 60.4f, .4f));

        SFXPlayer.Play(jumpingSound, .7f);
        currentCar.GetComponent<CarCollisionSounds>().isPlayer = false;
        jumping = true;
        standingOnCar = true;
        standingOnCarTimer = 0;
        Destroy(currentCarInput);
        currentCarMovement.enabled = false;
        transform.parent = transform.parent.parent; //Going out

        transform.LookAt(car.transform);
        // startPos is read after reparenting, so it is in the new parent's local space.
        startPos = transform.localPosition;
        altTargetCar = car;
    }

    /// <summary>
    /// Does nothing while a leap is in progress or when no car qualifies.
    /// </summary>
    public void AutoJump()
    {
        if(jumping == false)
        {
            CarMovement nearest = GetNearestCar();

            if (nearest != null)
            {
                AutoJumpButton.blinking = false;

                altJump = true;

                LerpTo(nearest);
            }
        }
    }

    /// <summary>
    /// Returns the closest living car other than the current one that is within jumpDistance and
    /// further along z, or null when the current car is gone or none qualify. actualJumpDistance
    /// only shrinks. For example, with jumpDistance 15, a car at 10 sets it to 10 and becomes
    /// nearest, so a later car at 12 is rejected.
    /// </summary>
    private CarMovement GetNearestCar()
    {
        if (currentCarMovement == null) return null;
        float actualJumpDistance = jumpDistance;

        CarMovement nearest = null;
        float dist = Mathf.Infinity;
        for (int i = 0; i < CarBucket.instance.allCars.Count; i++)
        {
            if(CarBucket.instance.allCars[i] != currentCarMovement && CarBucket.instance.allCars[i].isDead == false)
            {
                if(Vector3.Distance(currentCarMovement.transform.position, CarBucket.instance.allCars[i].transform.position) < jumpDistance)
                {
                    float nextDistance = Vector3.Distance(currentCar.transform.position, CarBucket.instance.allCars[i].transform.position);

                    if (nextDistance < actualJumpDistance)
                    {
                        if(currentCarMovement.transform.position.z < CarBucket.instance.allCars[i].transform.position.z)
                        {
                            actualJumpDistance = nextDistance;

                            if(nextDistance < dist)
                            {
                                dist = nextDistance;
                                nearest = CarBucket.instance.allCars[i];
                            }
                        }
                    }
                }
            }
        }

        return nearest;
    }


    /// <summary>
    /// Each frame, in order: if dead, disable the jump button and stop; otherwise advance any leap,
    /// handle standing on a roof, ramp power, then pass power to the current car.
    /// </summary>
    void Update()
{
        if(isDead == true)
        {
            if(AutoJumpButton.button != null)
            {
                AutoJumpButton.button.interactable = false;
            }
            return;
        }

        // Straight leap from startPos to targetPos; the character dies when jumpTimer reaches 1
        // without a landing.
        if(jumping == true && !altJump)
        {
            if(AutoJumpButton.button != null)
            {
                AutoJumpButton.button.interactable = false;
            }
            NewPauseManager.instance.DisablePause();
            cameraFollower.SwitchTarget(transform);
            transform.localPosition = Vector3.Lerp(startPos, targetPos, jumpTimer);
            jumpTimer += Time.deltaTime * jumpTimerSpeed;

            RaycastHit hit;
            Vector3 pos = transform.position;
            // The ray starts at the character and points straight down; any car under it other
            // than the current one ends the leap with a landing.
            if (Physics.Raycast(pos, Vector3.down * 3, out hit))
            {
                if (hit.collider.tag == "Car" && hit.collider.gameObject.GetInstanceID() != currentCar.GetInstanceID())
                {
                    jumping = false;
                    jumpTimer = 0;
                    SwitchCar(hit.collider.gameObject);
                    return;
                }
                else if (hit.collider.tag == "Road") //Ugly stuff
                {
                    // Clearing the tag records each road only once; the last road passed over is
                    // what Killed turns into the respawn road id.
                    hit.collider.tag = "Untagged";
                    ResetContainer.currentRoad = hit.collider.gameObject;
                }
            }

            if (jumpTimer >= 1)
            {
                jumping = false;
                jumpTimer = 0;
                Killed();
            }
        }
        else if(jumping && altJump)
        {
            if(AutoJumpButton.button != null)
            {
                AutoJumpButton.button.interactable = false;
            }
            NewPauseManager.instance.DisablePause();
            cameraFollower.SwitchTarget(transform);

            // If the target car is destroyed mid-leap, the character dies at once.
            if(altTargetCar == null)
            {
                jumping = false;
                altJump = false;
                jumpTimer = 0;
                Killed();
                return;
            }
            // Vector3.Lerp clamps t to 1, so between jumpTimer 1 and 1.5 the character hovers over
            // the target. With jumpTimerSpeed 2 that is 0.5 s of flight and 0.25 s of hovering
            // before death.
            transform.localPosition = Vector3.Lerp(startPos, altTargetCar.transform.localPosition, jumpTimer);
            jumpTimer += Time.deltaTime * jumpTimerSpeed;

            RaycastHit hit;
            Vector3 pos = transform.position;
            if (Physics.Raycast(pos, Vector3.down * 3, out hit))
            {
                if (hit.collider.tag == "Car" && hit.collider.gameObject.GetInstanceID() != currentCar.GetInstanceID())
                {
                    jumping = false;
                    altJump = false;
                    jumpTimer = 0;
                    SwitchCar(hit.collider.gameObject);
                    return;
                }
                else if(hit.collider.tag == "Road") //Ugly stuff
                {
                    hit.collider.tag = "Untagged";
                    ResetContainer.currentRoad = hit.collider.gameObject;
                }
            }

            if (jumpTimer >= 1.5f)
            {
                jumping = false;
                altJump = false;
                jumpTimer = 0;
                Killed();
            }
        }

        // After landing, the standing time runs up to comboController.slomoTime; then the combo
        // resets and the character takes over the car it stands on through GetInCar.
        if (standingOnCar == true)
        {
            if (AutoJumpButton.button != null && AutoJumpButton.onCooldown == false)
            {
                AutoJumpButton.button.interactable = true;
            }
            animator.gameObject.SetActive(true);
            if (jumping) animator.SetBool("Jump_b", true);
            if(jumping == false)
            {
                standingOnCarTimer += Time.deltaTime;
                if(standingOnCarTimer >= comboController.slomoTime)
                {
                    if (AutoJumpButton.button != null && AutoJumpButton.onCooldown == false)
                    {
                        AutoJumpButton.button.interactable = true;
                    }
                    comboController.ResetCombo();
                    standingOnCar = false;
                    GetInCar();
                }
            }
        }
        else if(jumping == false)
        {
            // Power grows only while driving; at the default 0.009 per second, going from 0.4 to
            // 1.5 takes about 122 s.
            if(power < maxPlayerSpeed)
            {
                power += Time.deltaTime * carAccelerationSpeed;
            }
            else{
                power = maxPlayerSpeed;
            }
        }

        // Passed every frame, so a freshly switched car picks up the ramped power too.
        if (currentCarMovement != null)
        {
            currentCarMovement.power = power;
        }

        if (currentCarHealth != null)
        {
            currentCarHealth.isPolice = false;
        }
    }

    /// <summary>
    /// Turns currentCar into the player's car: pause is allowed again, input is added, AI is
    /// removed, health is repaired, rotation is reset, and rotation plus height are frozen.
    /// </summary>
    private void GetInCar()
    {
        if (NewPauseManager.instance != null)
        {
            NewPauseManager.instance.EnablePause();
        }
        AICarPolice.chasing = false;
        currentCar.GetComponent<CarCollisionSounds>().isPlayer = true;
        animator.gameObject.SetActive(false);

        currentCarInput = currentCar.AddComponent<CarInput>(); //Going in
        // SpawnRagdoll must run before usedByPlayer is set, because it returns early for cars
        // already used by the player.
        SpawnRagdoll();
        currentCarMovement.enabled = true;
        currentCarMovement.usedByPlayer = true;
        // Cars rotated more than 20 degrees either way play a straightening animation. CarMovement
        // puts off nitro until that is done.
        if (currentCar.transform.eulerAngles.y > 20f && currentCar.transform.eulerAngles.y < 340f)
        {
            currentCar.GetComponent<Animator>().SetTrigger("Rotate");
            currentCarMovement.StartCoroutine("StartRotate");
        }
        currentCar.transform.rotation = Quaternion.identity;
        // CarMovement.PlayerGotInCar answers this by zeroing its nitro power.
        currentCar.BroadcastMessage("PlayerGotInCar", SendMessageOptions.DontRequireReceiver);
        currentCarHealth.Repair();
        Destroy(currentCar.GetComponent<AICarBase>());
        Destroy(currentCar.GetComponent<AICarPolice>());
        RigidbodyConstraints constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
        currentCar.GetComponent<Rigidbody>().constraints = constraints;

        StartCoroutine(LerpFOV(Camera.main.fieldOfView, defaultCameraFOV, .4f));
    }

    /// <summary>
    /// Runs once: the isDead guard stops repeated timeouts, triggers or broadcasts from saving or
    /// opening the dialog twice.
    /// </summary>
    public void Die()
    {
        if (isDead)
        {
            return;
        }
        isDead = true;
        cameraFollower.enabled = false;

        SaveProgressionData();  
        StartCoroutine(ShowLivesDialog());

        SFXPlayer.Play(impactDead, .7f);
        cameraFollower.Die();
        jumpTimer = 0;
        jumping = false;
        AICarPolice.mute = true;
        animator.enabled = false;
    }

    /// <summary>
    /// Second way to land during a leap: touching a collider tagged Car or CarPolice, other than
    /// the current car, plays the roof sound and switches to that car.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if(jumping == false)
        {
            return;
        }
        if (other.tag == "Car" || other.tag == "CarPolice")
        {
            if(other.gameObject.GetInstanceID() != currentCar.GetInstanceID()) //Roof jump
            {
                SFXPlayer.Play(impactRoof, .7f);
                jumping = false;
                jumpTimer = 0;
                SwitchCar(other.gameObject);
            }
        }
    }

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
    /// Records the id of the last road passed, so a continue can restart there, then dies.
    /// </summary>
    void Killed()
    {
        NewPauseManager.instance.DisablePause();
        if (ResetContainer.currentRoad != null)
        {
            ResetContainer.roadID = ResetContainer.currentRoad.GetComponent<Road>().id;
        }
        Die();
    }

    /// <summary>
    /// After two seconds the game canvas is hidden and the lives dialog is placed under canvas
    /// without keeping its world position (false). Its callback comes back to OnLiveDialogResult.
    /// </summary>
    IEnumerator ShowLivesDialog()
    {
        waitForLivesResult = true;
        yield return new WaitForSeconds(2);
        gameCanvas.SetActive(false);
        livesDialogInstance = Instantiate(livesDialog);
        livesDialogInstance.GetComponent<RectTransform>().SetParent(canvas.transform, false);        
        livesOnDeath = livesDialogInstance.GetComponentInChildren<LivesOnDeath>();
        livesOnDeath.liveCallback += OnLiveDialogResult;
        BroadcastMessage("GameEnd", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Unsubscribes first so the destroyed dialog keeps no reference. Either positive answer
    /// reloads the level; the non-commercial one saves upgrades before ResetToLastPos saves them
    /// again. A refusal clears the continue state, so the next run starts fresh, and opens the
    /// score menu.
    /// </summary>
    private void OnLiveDialogResult(bool result)
    {

        livesOnDeath.liveCallback -= OnLiveDialogResult;
        Destroy(livesDialogInstance);
        if (result && !livesOnDeath.commercial)
        {
            Upgrades.instance.SaveUpgrades();
            ResetToLastPos();
        }
        else if (result && livesOnDeath.commercial)
        {
            ResetToLastPos();
        }
        else
        {
            ResetContainer.hasReset = false;
            ResetContainer.continueCount = 0;
            calculateScoreMenu.SetActive(true);
        }

        waitForLivesResult = false;
    }

    /// <summary>
    /// hasReset makes the reloaded scene's Initialize restore power and upgrades; continueCount
    /// counts the continues in this run.
    /// </summary>
    private void ResetToLastPos()
    {
        ResetContainer.hasReset = true;
        ResetContainer.continueCount = ResetContainer.continueCount + 1;
        Upgrades.instance.SaveUpgrades();
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Stored in static ResetContainer fields so they outlive the scene reload.
    /// </summary>
    void SaveProgressionData()
    {
        ResetContainer.car = currentCarName;
        ResetContainer.power = power; 
    }

    /// <summary>
    /// Moves the character onto target and gives that car the previous car's steeringPower and the
    /// current power. The old car's CarInput is destroyed before currentCar is reassigned. The new
    /// car gets no CarInput here; that waits for GetInCar after the standing time.
    /// </summary>
    public void SwitchCar(GameObject target)
    {
        AICarPolice.chasing = false;
        animator.SetBool("Jump_b", false);
        float steering = currentCarMovement.steeringPower;
        comboController.Jump(target);
        cameraFollower.SwitchTarget(target.transform);
        transform.parent = target.transform; //Going in
        currentCarHealth.playerHealth = false;
        currentCarHealth = target.GetComponent<CarHealth>();
        currentCarHealth.Repair();
        currentCarHealth.playerHealth = true;
        Destroy(currentCar.GetComponent<CarInput>()); //Going out
        currentCarMovement = target.GetComponent<CarMovement>();
        currentCarMovement.steeringPower = steering;
        currentCarMovement.power = power;
        currentCarMovement.enabled = true;
        ResetObjectPositions.car = target.transform;
        Vector3 resetPos = target.transform.position;
        // Places the character on top of the box collider: a car at y 0 with size.y 2 and center.y
        // 0.5 puts it at y 1.5.
        resetPos.y += target.GetComponent<BoxCollider>().size.y * 0.5f + target.GetComponent<BoxCollider>().center.y;
        transform.position = resetPos;
        target.GetComponent<CarMovement>().inputX = 0;
        Quaternion rot = transform.rotation;

        RigidbodyConstraints constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
        target.GetComponent<Rigidbody>().constraints = constraints;
        // Same constraints and y = 0 as GetInCar, freezing rotation and height while the character
        // stands on the roof.
        target.transform.position = new Vector3(target.transform.position.x, 0, target.transform.position.z);

        transform.rotation = rot;
        currentCar = target;
        // "Sedan(Clone)" becomes "Sedan"; this is the name SaveProgressionData stores.
        currentCarName = currentCar.name.Split('(')[0];
        currentCar.tag = "Car";


        // Stops coin spawning on the car the player now owns.
        CoinSpawner spawner = currentCar.GetComponent<CoinSpawner>();
        if (spawner != null)
        {
            spawner.SetSpawn(false);
            spawner.enabled = false;
        }
    }

    /// <summary>
    /// Spawns one random prefab from the car's PrefabContainer two units to its left, parented
    /// under ResetObjectPositions.instance. It is skipped for the player's car and the start car.
    /// The integer Random.Range excludes its upper bound, so the index stays inside the array.
    /// </summary>
    private void SpawnRagdoll()
    {
        if (currentCar == null) return;
        if (currentCarMovement.usedByPlayer) return;
        if (currentCarMovement.isStartCar) return;

        PrefabContainer container = currentCar.GetComponent<PrefabContainer>();

        int index = Random.Range(0, container.prefabs.Length);

        Vector3 pos = currentCar.transform.position;
        pos.x -= 2;

        GameObject car = (GameObject)Instantiate(container.prefabs[index], pos, Quaternion.identity);
        car.transform.parent = ResetObjectPositions.instance.transform;
    }


    /// <summary>
    /// Raycasts the canvas's UI at a screen point, drops hits on layer 2 (Unity's Ignore Raycast
    /// layer) and reports whether any remain. The loop runs backwards so RemoveAt does not skip
    /// entries.
    /// </summary>
    bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
    {
        var eventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventData.position = screenPosition;

        var uiGraphicsRaycaster = canvas.gameObject.GetComponent<UnityEngine.UI.GraphicRaycaster>();

        var results = new List<UnityEngine.EventSystems.RaycastResult>();

        uiGraphicsRaycaster.Raycast(eventData, results);
        for(int i = results.Count - 1; i >= 0; i--)
        {
            if (results[i].gameObject.layer == 2) results.RemoveAt(i);
        }
        return results.Count > 0;
    }
}

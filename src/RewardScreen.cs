/*
 * Shows the rewards earned at the end of a run, one at a time, each as a 3D model drawn into a UI
 * RawImage. Start compares every reward in PrefabPool.rewards with the run's scaled distance. It
 * unlocks newly reached characters in SecurePlayerPrefs and queues them, then queues the nearest
 * reward still locked as a preview. The Unlock coroutine takes each queued reward in turn and
 * builds a fresh camera and texture with SetupCamera before SpawnCharacter uses them. It waits
 * until Dismiss sets the shared flag, then tears everything down, and after the last reward it
 * hides this screen and shows nextScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;

public class RewardScreen : MonoBehaviour {
    /// <summary>
    /// Rewards to display, in order: unlocked characters first, then at most one preview.
    /// </summary>
    Queue<RewardInfo> queue;
    /// <summary>
    /// Set by Dismiss and cleared by Unlock; it is the only signal that advances to the next
    /// reward.
    /// </summary>
    bool dismissed = false;
    /// <summary>
    /// Holds the camera object for the current reward; SetupCamera must run before SpawnCharacter
    /// reads it.
    /// </summary>
    GameObject cam;
    [SerializeField]
    GameObject nextScreen;
    [SerializeField]
    GameObject laurels;

    float distance;

    void Start () {
        queue = new Queue<RewardInfo>();

        // Scaled so it can be compared with unlockDistance; for example, a score of 2 gives 2000,
        // which reaches a reward at 1500.
        distance = (float)ScoreSystem.GetDistanceScore() * 1000f;
        float lowestPositiveDistance = float.PositiveInfinity;
        RewardInfo nextReward = null;
        foreach (RewardInfo reward in PrefabPool.rewards) {
            // A zero unlockDistance keeps a reward out of both unlocking and preview. Reached
            // non-character rewards are ignored, and already-unlocked characters are skipped.
            if (reward.unlockDistance <= distance && reward.unlockDistance != 0) {
                if (reward.isCharacter) {
                    if (!SecurePlayerPrefs.GetBool("CharacterUnlocked" + GetCharacterID(reward.name))) {
                        queue.Enqueue(reward);
                        SecurePlayerPrefs.SetBool("CharacterUnlocked" + GetCharacterID(reward.name), true);
                        // Each new unlock overwrites the selected character, so the last one
                        // unlocked in pool order stays selected.
                        SecurePlayerPrefs.SetString("Character", reward.name);
                        int startDistance = SecurePlayerPrefs.GetInt("StartDistance", 0);
                        // StartDistance only rises, up to the highest unlockDistance reached.
                        if (reward.unlockDistance > startDistance) {
                            SecurePlayerPrefs.SetInt("StartDistance", reward.unlockDistance);
                        }
                    }
                }
            } else 
            if (!SecurePlayerPrefs.GetBool("CharacterUnlocked" + GetCharacterID(reward.name)) && reward.unlockDistance != 0) {
                // The strict comparison keeps the earlier reward in pool order when unlock
                // distances tie.
                if (reward.unlockDistance < lowestPositiveDistance) {
                    lowestPositiveDistance = reward.unlockDistance;
                    nextReward = reward;
                }
            }
        }
        // The preview is queued after all unlocks, so it is shown last.
        if (nextReward != null) {
            queue.Enqueue(nextReward);
        }
        StartCoroutine(Unlock());
    }

    public void Dismiss() {
        dismissed = true;
    }

    IEnumerator Unlock() {
        while (queue.Count > 0) {
            RewardInfo reward = queue.Dequeue();

            SetupCamera();

            if (reward.isCharacter) {
                SpawnCharacter(reward);
            }

            // One Dismiss call releases exactly one reward.
            while (!dismissed) {
                yield return null;
            }

            // Cleared before the next reward is set up, so that reward waits for a new Dismiss.
            dismissed = false;
            yield return null;

            // The texture was created on its own in SetupCamera, so it is destroyed explicitly and
            // does not go with the camera.
            Destroy(cam.GetComponent<Camera>().targetTexture);
            Destroy(cam);
        }

        // Also reached immediately when nothing was queued.
        gameObject.SetActive(false);
        nextScreen.SetActive(true);
    }

    void SpawnCharacter(RewardInfo info) {
        // The returned index is used directly, so info.name must match a character prefab's name.
        int id = GetCharacterID(info.name);

        var character = Instantiate(PrefabPool.characters[id]);
        SpawnCar(info.name, cam.transform);

        character.GetComponent<Animator>().Play("Standing_Jump_New");

        // Assigning a parent keeps the world position. The camera sits at z = -1, so the character
        // ends up 4 units in front of it and then 1.5 units down.
        character.transform.parent = cam.transform;
        character.transform.position = Vector3.forward * 3;
        character.transform.Translate(Vector3.down * 1.5f);
        // This quaternion is a 180° turn about Y.
        character.transform.rotation = new Quaternion(0, 1, 0, 0);

        // Puts the model on layer 9, the only layer the reward camera renders.
        SetObjectLayerRecursive(character, 9);

        // A preview's unlockDistance is above the scaled distance. It gets the "next character"
        // text instead of the share message, and no unlock event.
        if (info.unlockDistance <= distance) {
            Analytics.CustomEvent("characterUnlock", new Dictionary<string, object> {
                { "character", PrefabPool.characters[id].name }
            });
            // Split('_')[0] keeps only the prefix; for example, "Clown_White(Clone)" gives
            // "Clown".
            GetComponentInChildren<ShareButton>().text = "I just reached " + ScoreSystem.GetDistanceScore() + "km and unlocked " + character.name.Split('_')[0] + " in Nitro Dash! Download now at https://download.example/nitrodash";
            laurels.SetActive(true);
        } else {
            // For example, an unlockDistance of 2500 is shown as "2.5".
            GetComponentInChildren<Text>().text = "Next character at " + (info.unlockDistance / 1000f).ToString("0.0") + " kilometers";
            GetComponentInChildren<ShareButton>().gameObject.SetActive(false);
            laurels.SetActive(false);
        }
        RenderTexture.active = null;
    }

    void SpawnCar(string characterName, Transform cam) {
        Object car = Resources.Load("NonPlayableCars/" + characterName);
        Vector3 rotation = new Vector3(5f, -132f, 18f);
        // Placed at world z = 7, which is 8 units in front of the camera, before it is parented.
        GameObject model = (GameObject)Object.Instantiate(car, new Vector3(0, -1.5f, 7), Quaternion.Euler(rotation));

        if (model.name == "Clown_White(Clone)" || model.name == "Prisoner_Brown(Clone)") {
            model.transform.Translate(Vector3.forward, Space.Self);
        }
        
        model.transform.parent = cam;
        SetObjectLayerRecursive(model, 9);
    }

    void SetupCamera() {
        cam = new GameObject("Reward Unlock Camera");
        cam.transform.Translate(Vector3.back * 1f);

        Camera camera = cam.AddComponent<Camera>();
        camera.clearFlags = CameraClearFlags.SolidColor;
        // Only layer 9 is drawn, over a transparent background, so the RawImage shows just the
        // spawned models.
        camera.cullingMask = 1 << 9;
        camera.backgroundColor = Color.clear;
        camera.depth = -5;

        RawImage image = GetComponentInChildren<RawImage>();
        // A new camera and texture are made for each queued reward; both go once it is dismissed.
        RenderTexture tex = new RenderTexture(800, 600, 16, RenderTextureFormat.ARGB32);
        camera.targetTexture = tex;
        image.texture = tex;
    }

    void SetObjectLayerRecursive(GameObject obj, int layer) {
        obj.layer = layer;
        // Enumerating a Transform visits its direct children, so the recursion covers the whole
        // hierarchy.
        foreach (Transform t in obj.transform) {
            SetObjectLayerRecursive(t.gameObject, layer);
        }
    }

    /// <summary>
    /// Returns the first prefab whose name matches exactly, or -1 when none does.
    /// </summary>
    int GetCharacterID(string name) {
        for (int i = 0; i < PrefabPool.characters.Length; i++) {
            if (PrefabPool.characters[i].name == name)
                return i;
        }
        return -1;
    }
}

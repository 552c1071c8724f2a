using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Carousel of preview characters. Dragging moves this parent, and releasing snaps to the character
/// nearest the camera. That character is then saved, bought with gears or bought in-app.
/// </summary>
public class CharacterSelection : MonoBehaviour
{
    [SerializeField]
    float distanceBetweenCharacters = 3;

    [SerializeField]
    float carFadeInSpeed = 8;

    [SerializeField]
    InApp inApp;

    [SerializeField]
    int[] prices;

    [SerializeField]
    string[] names;

    [SerializeField]
    Material grayscaleMaterial;

    List<GameObject> characterObjects;

    [SerializeField]
    Text nameText;

    [SerializeField]
    Text buttonText;

    [SerializeField]
    CurrencyUpdater currencyUpdater;

    [SerializeField]
    GameObject unlockParticle;

    [SerializeField]
    Text characterCounter;

    [SerializeField]
    FundsDialog fundsDialog;
    GameObject fund;

    int selected = 0;

    Vector3 mousePos;

    Vector3 oldMousePos;

    bool snap;
    bool snapping = false;

    float snaptarget;
    float oldpos;
    float timer;
    float minDist;

    bool playingUnlockAnimation;
    float animationTimer;

    public AudioClip characterSelectSound;

    AudioSource audio;

    List<bool> unlockedCharacters;
    int amountUnlocked;

    [SerializeField]
    GameObject goldenCharacterDescription;

    GameObject activeCar;
    [SerializeField]
    Vector3 carRotation;

    bool isGold;

    [SerializeField]
    Text distanceText;

    [SerializeField]
    int[] distances;

    void Start()
    {
        characterObjects = new List<GameObject>();
        unlockedCharacters = new List<bool>();
        // The prices, names and distances arrays are indexed in parallel with
        // PrefabPool.characters. They must be at least as long.
        for (int i = 0; i < PrefabPool.characters.Length; i++)
        {
            audio = GetComponent<AudioSource>();
            //spawn all our 'preview characters' but make sure they're set further and further away from each other and that they're parented
            Vector3 pos = new Vector3(i * distanceBetweenCharacters, transform.position.y, transform.position.z);
            Quaternion rot = new Quaternion(0, 0.1f, 0, 0);
            GameObject newCharacter = (GameObject)Instantiate(PrefabPool.characters[i], pos, rot);
            newCharacter.transform.parent = transform;
            characterObjects.Add(newCharacter);

            //Check the player prefs to check if the character has already been unlocked
            bool unlocked;

            // A price of 0 always means unlocked. The last prefab uses the fixed key that
            // OnPurchaseSucces also writes. Every other prefab is keyed by its index, so
            // reordering prefabs shifts saved unlocks.
            if (prices[i] == 0)
            {
                unlocked = true;
            }
            else if (i == PrefabPool.characters.Length - 1)
            {
                unlocked = SecurePlayerPrefs.GetBool("CharacterUnlockedPimp");
            }
            else
            {
                unlocked = SecurePlayerPrefs.GetBool("CharacterUnlocked" + i);

            }
            if (unlocked)
            {
                amountUnlocked += 1;
            }

            unlockedCharacters.Add(unlocked);
            //if the character hasn't been unlocked yet, rid it of its light spin script and change the material for each of the child dudes
            if (!unlocked)
            {
                characterObjects[i].GetComponent<Rotator>().enabled = false;
                foreach (SkinnedMeshRenderer sMesh in characterObjects[i].GetComponentsInChildren<SkinnedMeshRenderer>())
                {
                    // Each locked mesh gets its own copy of the grayscale material carrying the
                    // original texture. The unlock animation later raises _Saturation on these
                    // copies.
                    Material mat = new Material(grayscaleMaterial);
                    mat.SetTexture("_MainTex", sMesh.material.mainTexture);
                    sMesh.material = mat;
                }
            }
        }
        selected = Mathf.Max(0, System.Array.FindIndex(PrefabPool.characters, c => c.name == SecurePlayerPrefs.GetString("Character")));
        //set our transform (which contains all the prefabs) so that the player prefs character prefab will be set to next
        transform.position = -characterObjects[selected].transform.position;
        ScaleSelectedObject();

        CarBehindCharacter();
    }

    void CarBehindCharacter()//compare both names to find it's matching counterpart
    {
        if (activeCar)
        {
            Destroy(activeCar);
        }
        // A prefab with exactly the character prefab's name must exist under
        // Resources/NonPlayableCars.
        Object prefab = Resources.Load("NonPlayableCars/" + PrefabPool.characters[selected].name);//the car will be the same name as it's associated character
        Vector3 pos = characterObjects[selected].transform.position + Vector3.forward * 6f;//it will be 6 units in the forward direction of the character its found behind
        GameObject newCar = (GameObject)Instantiate(prefab, pos, Quaternion.Euler(carRotation));//instantiate the given prefab at this position
        newCar.transform.parent = this.transform;
        newCar.transform.SetUniformScale(0.7f);//the car itselfs should be slightly smaller so the character being in front of camera isnt disturbed
        activeCar = newCar;
        StartCoroutine(CarUp());
    }


    IEnumerator CarUp()//make the active car rise up from the ground
    {
        if (activeCar)
        {
            // The car rises only while it is below y 0. It is then set to exactly 0 to remove the
            // last frame's overshoot.
            while (activeCar.transform.GetPositionY() < 0)
            {
                activeCar.transform.Translate(Vector3.up * Time.deltaTime * carFadeInSpeed);
                yield return null;
            }
            activeCar.transform.SetPositionY(0);
            StopCoroutine(CarUp());
        }
    }
    // Update is called once per frame
    void Update()
    {
        characterCounter.text = amountUnlocked + "/" + PrefabPool.characters.Length + " Characters unlocked";
        //make sure the user isn't playing the unlock animation
        if (!playingUnlockAnimation)
        {
            // Only horizontal pointer movement drags the row. Pressing again also cancels a snap
            // that is in progress.
            if (Input.GetMouseButtonDown(0))
            {
                snap = false;
                snapping = false;
                oldMousePos.x = Input.mousePosition.x;
            }
            if (Input.GetMouseButton(0))
            {
                mousePos.x = Input.mousePosition.x;

                Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(mousePos);
                Vector3 oldMouseWorldPos = Camera.main.ScreenToWorldPoint(oldMousePos);

                transform.Translate(mouseWorldPos - oldMouseWorldPos);
                oldMousePos.x = Input.mousePosition.x;
            }
            if (Input.GetMouseButtonUp(0))
            {
                snap = true;
            }
            // After release, the nearest character becomes selected and the parent blends to minus
            // its local x, which centres it. The car is respawned and the selection UI is
            // refreshed.
            if (snap)
            {
                minDist = float.PositiveInfinity;
                int selection = 0;
                for (int i = 0; i < characterObjects.Count; i++)
                {
                    if (Vector3.Distance(characterObjects[i].transform.position, Camera.main.transform.position) < minDist)
                    {
                        selection = i;
                        snaptarget = characterObjects[i].transform.localPosition.x;
                        minDist = Vector3.Distance(characterObjects[i].transform.position, Camera.main.transform.position);
                    }
                }
                selected = selection;
                snap = false;
                snapping = true;
                audio.PlayOneShot(characterSelectSound, 0.7f);
                oldpos = transform.position.x;
                timer = 0;

                CarBehindCharacter();

                ScaleSelectedObject();
            }
            if (snapping)
            {
                transform.position = new Vector3(Mathf.Lerp(oldpos, -snaptarget, Mathf.SmoothStep(0, 1, timer)), transform.position.y);
                // At 3 per second, the snap blend takes about a third of a second.
                timer += Time.deltaTime * 3;
                if (timer >= 1)
                {
                    timer = 0;
                    snapping = false;
                }
            }
        }
        //It will keep playing until the animation has finished playing
        else
        {
            // Drag input is ignored while the selected character's saturation rises from 0 to 1,
            // over about one second.
            animationTimer += Time.deltaTime;
            foreach (SkinnedMeshRenderer sMesh in characterObjects[selected].GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                sMesh.material.SetFloat("_Saturation", animationTimer);
            }
            if (animationTimer >= 1)
            {
                ScaleSelectedObject();
                playingUnlockAnimation = false;
                animationTimer = 0;
            }
        }
    }

    void OnPurchaseSucces()
    {
        // Only the gold character is bought in-app. It is marked unlocked under the same key that
        // Start reads for the last prefab.
        if (isGold)
        {
            Upgrades.instance.SaveUpgrades();

            unlockedCharacters[selected] = true;
            SecurePlayerPrefs.SetBool("CharacterUnlockedPimp", true);
            PlayerPrefs.Save();
            playingUnlockAnimation = true;
            animationTimer = 0;
            currencyUpdater.UpdateTextFields();
            Instantiate(unlockParticle);
        }
    }
    public void SaveCharacter()
    {
        if (unlockedCharacters[selected])
        {
            SecurePlayerPrefs.SetString("Character", PrefabPool.characters[selected].name);
            PlayerPrefs.Save();
            gameObject.SetActive(false);
            TransitionFade.FadeAndLoadScene("MainMenu");
        }
        else if (!isGold) //not a gold character? purchase it with gears
        {
            // Exactly the price is deducted when gears cover it. Otherwise the funds dialog opens.
            if (Upgrades.instance.gears >= prices[selected])
            {
                Upgrades.instance.gears -= prices[selected];
            }
            else
            {
                ShowInsufficientFundsDialog();
            }
        }
        else if (isGold && !unlockedCharacters[selected]) //its the gold character so it can be purchased from within the app
        {
            inApp.Purchase(0);
        }
    }
    /// <summary>
    /// Each showing adds one handler, and that handler removes itself when the dialog reports a
    /// result.
    /// </summary>
    void OnFundsDialogResult()
    {
        fundsDialog.gameObject.SetActive(false);
        fundsDialog.fundsCallback -= this.OnFundsDialogResult;
    }

    public void ShowInsufficientFundsDialog()
    {
        fundsDialog.gameObject.SetActive(true);
        fundsDialog.fundsCallback += this.OnFundsDialogResult;
    }


    void ScaleSelectedObject()
    {
        // Instantiated objects keep the prefab name plus "(Clone)", so "Gold" in the prefab name
        // marks the gold character.
        isGold = characterObjects[selected].name.Contains("Gold");

        if (isGold)
            goldenCharacterDescription.SetActive(true);
        else
            goldenCharacterDescription.SetActive(false);

        // The distance hint is shown for locked characters except the last one in the list.
        if (!unlockedCharacters[selected] && selected < unlockedCharacters.Count - 1)
        {
            distanceText.gameObject.SetActive(true);
            distanceText.text = "Get " + distances[selected] + "km to unlock me";
        }

        else
            distanceText.gameObject.SetActive(false);

        int j = 0;
        foreach (GameObject obj in characterObjects)
        {
            if (j == selected)
            {
                obj.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                nameText.text = names[j];
                if (unlockedCharacters[j])
                {
                    buttonText.transform.parent.gameObject.SetActive(true);
                    buttonText.text = "Select";
                    obj.GetComponent<Rotator>().enabled = true;
                }
                //if the character hasnt been unlocked, show the ability to buy the gold version (if the character is gold)
                else
                {
                    if (isGold)
                    {
                        buttonText.transform.parent.gameObject.SetActive(true);
                        buttonText.text = inApp.goldPriceString;
                    }
                    else
                        buttonText.transform.parent.gameObject.SetActive(false);
                }
            }
            else
            {
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<Rotator>().enabled = false;
                // (0, 1, 0, 0) is a 180° turn about y.
                obj.transform.rotation = new Quaternion(0, 1, 0, 0);
            }
            j++;
        }
    }
}

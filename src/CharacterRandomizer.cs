/*
 * Runs a paid "random character" reveal. Start builds one hidden clone of each prefab under the
 * preview camera. Unlock takes the cost from the coin balance and starts the Randomizer coroutine.
 * That coroutine calls SelectCharacter over and over, so the preview flickers between clones and
 * then settles on one. Use stores the chosen prefab's name and loads the main scene. The shared
 * `selected` index ties these steps together: whatever SelectCharacter last picked is what Use
 * saves.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class CharacterRandomizer : MonoBehaviour
{

	[SerializeField] private int _cost;
	/// <summary>
	/// Reads as zero while the free-character flag is set, so both Unlock's balance check and the
	/// label treat the reveal as free; setting a value also refreshes the label.
	/// </summary>
	public int cost
	{
		get
		{
			if (InitNotifications.getFreeCharacter)
				return 0;
			return _cost;
		}
		set
		{
			_cost = value;
			SetCostText();
		}
	}

	/// <summary>
	/// Any positive cost is drawn with a one-character prefix before the number; zero or below
	/// shows "Free".
	/// </summary>
	private void SetCostText()
	{
		if (cost > 0)
			unlockText.text = "`" + cost.ToString();
		else
			unlockText.text = "Free";
	}

	[SerializeField] private List<GameObject> characters;
	[SerializeField] private CurrencyUpdater updater;

	[SerializeField] private AnimationCurve selectSpeed;
	[SerializeField] private float selectInterval = 0.1f;
	[SerializeField] private float newStampSpeed = 0.2f;

	[SerializeField] private Text nameText;
	[SerializeField] private Button unlockButton;
	[SerializeField] private Text unlockText;
	[SerializeField] private Button useButton;
	[SerializeField] private RectTransform newStamp;
	[SerializeField] private GameObject whoIsThatPokémon;
	[SerializeField] private GameObject insufficientFundsPrefab;
	[SerializeField] private GameObject randomCharacterCamera;

	public AudioClip characterUnlockSound;
	public AudioClip characterBuySound;
	public AudioClip characterTickSound;

	private AudioSource audio;
	/// <summary>
	/// RandomCharacter is a value type, so lastSelected holds a copy of an entry from this list
	/// rather than a reference to it.
	/// </summary>
	private List<RandomCharacter> randomCharacters; 
	private RandomCharacter lastSelected;

	private int selected;
	private float timer;

	public void Start()
	{
		SetCostText();
		audio = GetComponent<AudioSource>();
		randomCharacters = new List<RandomCharacter>();
		for (int i = 0; i < characters.Count; ++i)
		{
			RandomCharacter r;
			r.index = i;
			// The display name is the prefab name up to the first underscore, so a prefab named
			// "Robot_01" is shown as "Robot".
			r.name = characters[i].name.Split('_')[0];
			var rotation = new Quaternion(0, 0.1f, 0, 0);
			// Each clone is parented to the preview camera and placed at a fixed local offset in
			// front of it. Its Rotator is switched off and the clone stays hidden until
			// SelectCharacter shows it.
			r.gameObject = (GameObject)Instantiate(characters[i], Vector3.zero, rotation);
			r.gameObject.transform.SetParent( randomCharacterCamera.transform, true);
			r.gameObject.transform.localPosition = new Vector3(0,-140,500);
			r.gameObject.GetComponent<Rotator>().enabled = false;
			r.gameObject.SetActive(false);
			randomCharacters.Add(r);
		}
	}

	public void Unlock ()
	{
		// Unlock only runs the reveal when the balance covers the cost. Otherwise it hides the
		// preview camera and opens the funds dialog, whose callback switches the camera back on.
		if (Upgrades.instance.coins >= cost)
		{
			unlockButton.gameObject.SetActive(false);
			nameText.gameObject.SetActive(true);
			Upgrades.instance.coins -= cost;
			audio.PlayOneShot(characterBuySound, 0.7f);
			Upgrades.instance.SaveUpgrades();
			updater.UpdateTextFields();
			InitNotifications.getFreeCharacter = false;
			SelectCharacter();
			StartCoroutine(Randomizer());
			InitNotifications.getFreeCharacter = false;
		}else {
			randomCharacterCamera.SetActive(false);
			GameObject dialog = (GameObject) Instantiate(insufficientFundsPrefab);
			dialog.transform.SetParent(transform.root, false);
			dialog.GetComponent<FundsDialog>().fundsCallback += FundsCallback;
		}
	}

	private void FundsCallback()
	{
		randomCharacterCamera.SetActive(true);
	}
	public void Use()
	{
		// Stores the full prefab name, not the shortened name shown in nameText.
		SecurePlayerPrefs.SetString("Character", characters[selected].name);
		PlayerPrefs.Save();
		TransitionFade.FadeAndLoadScene("MainScene");
	}


	private IEnumerator Randomizer()
	{
		whoIsThatPokémon.SetActive(false);
		float timer = 0;
		// The loop ends at the time of the curve's last key, and timer advances by selectInterval
		// per tick rather than by real time. With a last key at 2 and an interval of 0.1, that
		// gives about 20 ticks. Each tick waits for the curve's value at that point, so the curve
		// shapes how the flicker slows down.
		while (timer < selectSpeed[selectSpeed.length-1].time)
		{
			yield return new WaitForSeconds(selectSpeed.Evaluate(timer));
			audio.PlayOneShot(characterTickSound, 0.7f);
			SelectCharacter();
			timer += selectInterval;
			yield return null;
		}
		useButton.gameObject.SetActive(true);
		audio.PlayOneShot(characterUnlockSound, 0.7f);
		// The "new" stamp appears only the first time a given index is revealed, and never for
		// indices 0 and 1.
		if(!SecurePlayerPrefs.GetBool("CharacterUnlocked"+selected, false ) && selected > 1)
		{
			StartCoroutine(AnimateStamp(newStamp));
			SecurePlayerPrefs.SetBool("CharacterUnlocked"+selected, true);
			PlayerPrefs.Save();
			
		}
	}

	private void SelectCharacter()
	{
		// A default lastSelected has a null gameObject, which Unity treats as false, so the first
		// call hides nothing.
		if (lastSelected.gameObject)
		{
		lastSelected.gameObject.SetActive(false);
		}
		selected = Random.Range(0, characters.Count);
		// If the roll repeats the previous index, the method calls itself to roll again. This
		// means two reveals in a row always differ, and a list of one character would never stop
		// recursing.
		if (lastSelected.index != selected)
		{
			lastSelected = randomCharacters[selected];
			nameText.text = randomCharacters[selected].name;
			lastSelected.gameObject.SetActive(true);
		}else
		{
			SelectCharacter();
		}
	}

	private IEnumerator AnimateStamp(RectTransform stamp)
	{
		yield return new WaitForSeconds(1);
		stamp.gameObject.SetActive(true);
		stamp.localScale = Vector3.one;
		float timer = 0;
		while(timer <= newStampSpeed)
		{
			// The stamp shrinks from twice its size to normal size over newStampSpeed seconds,
			// eased by SmoothStep.
			stamp.localScale = Vector3.Lerp(Vector3.one*2, Vector3.one, Mathf.SmoothStep(0, 1, timer/newStampSpeed));
			timer += Time.deltaTime;
			yield return null;
		}

		stamp.localScale = Vector3.one;

	}

	private void OnDestroy()
	{
		// The clones were created by Start, so they are destroyed here together with this
		// component.
		for ( int i = 0; i < randomCharacters.Count; ++i)
		{
			Destroy(randomCharacters[i].gameObject);
		}
	}

}

/*
 * Drives the in-game HUD bars. Every frame, Update resizes and recolors the slow-motion, fuel and
 * nitro bars from the character, the combo timer and the current car. AddNitro and LoseNitro keep
 * nitroPercentage between 0 and 100. Each AddNitro call also queues one green refill animation,
 * which Update plays one at a time. While a refill coroutine runs, its flag stops Update from
 * setting that bar, so the animation and the per-frame update never both write the bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MeterController : MonoBehaviour
{

	[SerializeField] private RawImage nitroMeter;
	[SerializeField] private RawImage fuelMeter;
	[SerializeField] private RawImage slomoMeter;
	[SerializeField] private Character character;
	[SerializeField] private ComboController comboController;
	[SerializeField] private CarMovement currentCar;
	[SerializeField] private Gradient nitroGradient;
	[SerializeField] private GameObject fuelGraphic;
	[SerializeField] private Gradient fuelGradient;
	[SerializeField] private BlinkOnOff emptyFuelMeter;
	[SerializeField] private float nitroLoseMultiplier = 1f;
	[SerializeField] private float nitroAddMultiplier = 1f;
	[SerializeField] [Header("Debug")] public float nitroPercentage;
	
	private float nitroMaxWidth;
	private float fuelMaxWidth;
	private float slomoMaxWidth;
	private float damageMaxWidth;
	
	private bool fuelAdded;
	private bool nitroAdded;
	private int nitroCounter;
	
	// Use this for initialization
	void Start ()
	{
		// The widths set in the editor count as the full-bar widths that every later fraction is
		// scaled against.
		nitroMaxWidth = nitroMeter.rectTransform.sizeDelta.x;
		fuelMaxWidth = fuelMeter.rectTransform.sizeDelta.x;
		slomoMaxWidth = slomoMeter.rectTransform.sizeDelta.x;

	}
	
	// Update is called once per frame
	void Update ()
	{

		// The slow-motion bar empties as the standing timer nears slomoTime. With slomoTime 2 and
		// a timer of 0.5, it is at 75% width.
		slomoMeter.rectTransform.sizeDelta = new Vector2(slomoMaxWidth - slomoMaxWidth * character.standingOnCarTimer / comboController.slomoTime, slomoMeter.rectTransform.sizeDelta.y);
		if (!fuelAdded) {
			fuelMeter.rectTransform.sizeDelta = new Vector2(Mathf.Clamp(fuelMaxWidth * currentCar.fuel/currentCar.maxFuel,0,fuelMaxWidth), fuelMeter.rectTransform.sizeDelta.y);
            // The gradient is sampled backwards, so a full tank reads the gradient at 0 and an
            // empty tank at 1.
            fuelMeter.material.color = fuelGradient.Evaluate(Mathf.Lerp(1f, 0f, currentCar.fuel / currentCar.maxFuel));
			// The warning blinks below 100 fuel and stops above 100. At exactly 100 it keeps
			// whatever state it had.
			if(!emptyFuelMeter.blinking && currentCar.fuel < 100){
                emptyFuelMeter.StartBlink();
                fuelGraphic.SetActive(true);
			}
			else if (emptyFuelMeter.blinking && currentCar.fuel > 100){
				emptyFuelMeter.StopBlink();
                fuelGraphic.SetActive(false);
			}
		}
		if (!nitroAdded) {
			// Queued refills are used up one per finished animation. StartCoroutine runs
			// AddedNitro up to its first yield at once, which sets nitroAdded before the next
			// frame.
			if(nitroCounter > 0){
				nitroCounter--;
				StartCoroutine(AddedNitro());
			}
			else{
				nitroMeter.rectTransform.sizeDelta = new Vector2(nitroMaxWidth * nitroPercentage * 0.01f, nitroMeter.rectTransform.sizeDelta.y);
				nitroMeter.material.color = nitroGradient.Evaluate(Mathf.Lerp(0f,1f,nitroPercentage * 0.01f));
			}
		}
	}

	void FuelAdded()
	{
		StartCoroutine(AddedFuel());
	}
	private IEnumerator AddedNitro()
	{
		nitroAdded = true;
		float startWidth = nitroMeter.rectTransform.sizeDelta.x;
		Color startColor = nitroGradient.Evaluate(0);
		float timer = 0;
		while (timer < 1) {
			// The bar eases from its current width to the new target over about one second, while
			// its color fades from green to the start of the gradient.
			float val = Mathf.SmoothStep (startWidth, nitroMaxWidth * nitroPercentage * .01f, timer);
			nitroMeter.material.color = Color.Lerp(Color.green, startColor, timer);
			nitroMeter.rectTransform.sizeDelta = new Vector2 (val, nitroMeter.rectTransform.sizeDelta.y);
			timer += Time.deltaTime;
			yield return null;
		}
		nitroAdded = false;
	}

	private IEnumerator AddedFuel()
	{
		fuelAdded = true;
		float startWidth = fuelMeter.rectTransform.sizeDelta.x;
		Color startColor = fuelGradient.Evaluate(0);
		float timer = 0;
		while (timer < 1) {
			float val = Mathf.SmoothStep(startWidth, fuelMaxWidth, timer);
			fuelMeter.material.color = Color.Lerp(Color.green, startColor, timer);

			fuelMeter.rectTransform.sizeDelta = new Vector2(val, fuelMeter.rectTransform.sizeDelta.y);
			timer += Time.deltaTime;
			yield return null;
		}
		fuelAdded = false;
	}

	public void SwitchCar(CarMovement target)
	{
		// The cast to Component followed by GetComponent fetches the CarMovement on the same
		// object as target.
		currentCar = (target as Component).GetComponent<CarMovement>();
	}

	public void ActivateNitro(bool activated)
	{
		// While paused, the car's nitro flag stays as it was and no nitro is spent.
		if (PauseManager.instance.pause) {
			return; // don't alter any nitro stuff while game is paused
		}
		if (nitroPercentage > 0 && activated && currentCar != null) {

			// Each active call spends the nitro upgrade's value, scaled by nitroLoseMultiplier.
			// Any other call, including one with an empty meter, turns the car's nitro off.
			LoseNitro(Upgrades.instance.GetUpgradeValue(UpgradeType.Nitro));
			currentCar.nitro = true;
		}
		else if (currentCar != null) {
			currentCar.nitro = false;
		}
	}

	public void AddNitro(float percentageToAdd)
	{
		percentageToAdd *= nitroAddMultiplier;
		// Gains are scaled first and then capped: 90 plus a scaled 15 gives 100, not 105.
		if (nitroPercentage + percentageToAdd >= 100)
		{
			nitroPercentage = 100;

		}else
		{
			nitroPercentage += percentageToAdd;

		}
		nitroCounter ++;

	}

	public void LoseNitro(float percentageToLose)
	{
		percentageToLose *= nitroLoseMultiplier;
		// A loss bigger than what remains sets the meter to 0 instead of a negative value.
		if (nitroPercentage - percentageToLose < 0)
		{
			nitroPercentage = 0;

		}else
		{
			nitroPercentage -= percentageToLose;
		}
	}
}

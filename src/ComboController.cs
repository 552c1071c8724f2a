using UnityEngine;
using System.Collections.Generic;

/* The ComboController class is a class for the combo ui object in
 * the game. It bases its functionality on an object that represents
 * a car that the character is jumping over. */

public class ComboController : MonoBehaviour
{
	private GameObject currentCar;
	private List<GameObject> cars;
	private bool isOldCar;
	private int jumpComboCount;

	[HideInInspector]
	public float slomoTime;
	[SerializeField]
	private float initialSlomoTime = 5.0f;
	[SerializeField]
	private int baseJumpScore = 20;

	private string GetComboText (int count)
	{
		return "x" + count;
	}

	public void SwitchCar (GameObject target, bool isOldCar)
	{
		/* Switch the car to egde of combo */
		currentCar = target;
		// A car already jumped is not added again, so the list holds distinct cars.
		if (!isOldCar) {
			cars.Add (currentCar);
		}
	}

	/// <summary>
	/// Must run before Jump, since cars is null until then.
	/// </summary>
	public void ResetCombo ()
	{
		/* reset combo values, such as number of cars, jump 
		 * combo and combo slowmotion time */
		cars = new List<GameObject> ();
		isOldCar = false;
		slomoTime = initialSlomoTime;
		jumpComboCount = 0;
	}

	public void Jump (GameObject target)
	{
		/* If character jumps over a previously jumped
		 * over object, the combo is not incremented */
		for (int i = 0; i < cars.Count; i++) {
			if (cars [i] == target) {
				isOldCar = true;
				break;
			}
		}

		/* Switch the edge car of the combo*/
		SwitchCar(target, isOldCar);

		/* increment combo */
		slomoTime *= 0.6f;

		if (!isOldCar) {
			jumpComboCount ++;
		} else {
			// Cleared so the next jump starts by assuming a new car.
			isOldCar = false;
		}
	}
}

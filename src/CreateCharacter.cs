using UnityEngine;
using System;

public class CreateCharacter : MonoBehaviour {

	/// <summary>
	/// The car is built in Awake so it exists before other scripts run Start.
	/// </summary>
	void Awake () 
	{

		LoadCar();
	}

	[SerializeField] private GameObject[] cars;
	[SerializeField] private Character playerCharacter;
	[SerializeField] private Transform generator;
	
	[SerializeField] private string defaultCharacter = "Hippie_Brown";


	public void LoadCar()
	{
		string character = SecurePlayerPrefs.GetString("Character", defaultCharacter);

		GameObject CarObject = null;
		foreach(GameObject GO in cars)
		{
			// A car is reused only after a reset that names it. Otherwise the saved character is
			// loaded from Resources.
			if(GO.name == ResetContainer.car)
            {
				if (ResetContainer.hasReset)
                {
                    CarObject = (GameObject)Instantiate(GO);
                    // The AI scripts are removed so only player input drives the car.
                    Destroy(CarObject.GetComponent<AICarBase>());
                    Destroy(CarObject.GetComponent<AICarPolice>());
                    CarObject.transform.position = new Vector3(5.26f, 0f, 50f);
                    CarObject.GetComponent<CarMovement>().usedByPlayer = true;
                    break;
				}
			}
		}
		if(CarObject == null)
        {

			UnityEngine.Object _object = Resources.Load("PlayableCars/" + character);
			CarObject = (GameObject)Instantiate(_object);
		}
		GetComponent<CameraFollower>().SwitchTarget(CarObject.transform);
		// The player's car never spawns coins.
		Destroy(CarObject.GetComponent<CoinSpawner>());

		CarObject.transform.parent = this.generator;
		CarObject.GetComponent<CarMovement>().carMesh = CarObject.GetComponentInChildren<MeshFilter>().transform;

		playerCharacter.transform.parent = CarObject.transform;
		
		Vector3 pos = CarObject.transform.position; 
		// Puts the driver on top of the collider. For example, a size.y of 2 and a center.y of 0.5
		// raise the driver by 1.5.
		pos.y += CarObject.GetComponent<BoxCollider>().size.y * 0.5f + CarObject.GetComponent<BoxCollider>().center.y;
        playerCharacter.transform.position = pos;

		playerCharacter.Initialize();
		
		Transform carMesh = CarObject.GetComponent<CarMovement>().carMesh;
		// Needs carMesh set above and a child named "NOS" under it.
		CarObject.GetComponent<CarMovement>().nos = carMesh.FindChild("NOS").gameObject;
	}
}

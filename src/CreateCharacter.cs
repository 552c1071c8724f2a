/*
 * Spawns the player's car when the scene wakes. After a reset, the car named in ResetContainer is
 * cloned from the serialized list. Otherwise the saved character's prefab is loaded from
 * Resources. The car then becomes the camera target and is parented under the generator, and the
 * player character is seated on top of its collider and initialized.
 */
using UnityEngine;
using System;

public class CreateCharacter : MonoBehaviour {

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
		// The stored name picks the prefab under PlayableCars; defaultCharacter is used when
		// nothing is stored.
		string character = SecurePlayerPrefs.GetString("Character", defaultCharacter);

		GameObject carObject = null;
		foreach(GameObject car in cars)
		{
			if(car.name == ResetContainer.car)
            {
				// The matching car is reused only after a reset; its AI components are destroyed
				// and CarMovement is flagged as player-driven.
				if (ResetContainer.hasReset)
                {
                    carObject = (GameObject)Instantiate(car);
                    Destroy(carObject.GetComponent<AICarBase>());
                    Destroy(carObject.GetComponent<AICarPolice>());
                    carObject.transform.position = new Vector3(5.26f, 0f, 50f);
                    carObject.GetComponent<CarMovement>().usedByPlayer = true;
                    break;
				}
			}
		}
		// Also reached when no name matches, or a match was found without a reset.
		if(carObject == null)
        {

			UnityEngine.Object carPrefab = Resources.Load("PlayableCars/" + character);
			carObject = (GameObject)Instantiate(carPrefab);
		}
		GetComponent<CameraFollower>().SwitchTarget(carObject.transform);
		Destroy(carObject.GetComponent<CoinSpawner>());

		carObject.transform.parent = this.generator;
		carObject.GetComponent<CarMovement>().carMesh = carObject.GetComponentInChildren<MeshFilter>().transform;

		playerCharacter.transform.parent = carObject.transform;
		
		Vector3 pos = carObject.transform.position; 
		// Raises the rider by half the collider height plus its center offset, e.g. size.y 2 and
		// center.y 0.5 give +1.5.
		pos.y += carObject.GetComponent<BoxCollider>().size.y * 0.5f + carObject.GetComponent<BoxCollider>().center.y;
        playerCharacter.transform.position = pos;

		playerCharacter.Initialize();
		
		Transform carMesh = carObject.GetComponent<CarMovement>().carMesh;
		carObject.GetComponent<CarMovement>().nos = carMesh.FindChild("NOS").gameObject;
	}
}

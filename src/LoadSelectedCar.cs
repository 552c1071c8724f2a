/*
 * Spawns the car prefab whose name matches ResetContainer.car, or defaultCar if none matches, as a
 * sibling of this object. It then hands the car's transform and its NOS child to the parent's
 * CarMovement.
 */
using UnityEngine;

public class LoadSelectedCar : MonoBehaviour
{
    [SerializeField]
    private GameObject[] cars;
    [SerializeField]
    public GameObject defaultCar;
    [HideInInspector]
    public Transform carMesh;

    public void LoadAAutomobile() {
        GameObject selectedCar = null;
        foreach (GameObject car in cars) {
            // A prefab matches only when its name equals ResetContainer.car and hasReset is true,
            // so while hasReset is false the default car is always used.
            if (car.name == ResetContainer.car && ResetContainer.hasReset) {
                selectedCar = (GameObject)Instantiate(car);
                selectedCar.transform.parent = transform.parent;
                selectedCar.transform.localPosition = Vector3.zero;
                // The negative z scale mirrors the spawned car along its local z axis.
                selectedCar.transform.localScale = new Vector3(1.0f, 1.0f, -1.0f);
                carMesh = selectedCar.transform;
            }
        }
        if (!selectedCar) {
            selectedCar = (GameObject)Instantiate(defaultCar);
            selectedCar.transform.parent = transform.parent;
            selectedCar.transform.localPosition = Vector3.zero;
            selectedCar.transform.localScale = new Vector3(1.0f, 1.0f, -1.0f);
            carMesh = selectedCar.transform;
        }
        // Both lookups expect a CarMovement on the parent and a child named NOS on the spawned
        // car.
        transform.parent.GetComponent<CarMovement>().carMesh = carMesh;
        transform.parent.GetComponent<CarMovement>().nos = carMesh.FindChild("NOS").gameObject;
    }
}

using UnityEngine;

/// <summary>
/// Hidden until a RocketPickup shows it; a click fires one missile ahead of the player's car and
/// hides the button again.
/// </summary>
public class MissileButton : MonoBehaviour {

    public static MissileButton instance;

    [SerializeField]
    private GameObject missile;
    /// <summary>
    /// How far ahead of the car's front the missile starts, clear of the car itself.
    /// </summary>
    [SerializeField]
    private float launchDistance = 2;

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    public void OnClick()
    {
        CarMovement car = Character.instance.currentCarMovement;
        if (car != null)
        {
            BoxCollider box = car.GetComponent<BoxCollider>();
            Vector3 position = car.transform.position + Vector3.forward * (box.size.z * 0.5f + box.center.z + launchDistance);
            GameObject launched = (GameObject)Instantiate(missile, position, Quaternion.identity);
            launched.transform.parent = ResetObjectPositions.instance.transform;
        }
        gameObject.SetActive(false);
    }
}

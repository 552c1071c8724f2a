using UnityEngine;

/// <summary>
/// Steers the player's car. With OnScreenControls 1 a touch on the left half of the screen steers
/// left and on the right half right; otherwise tilting the device steers.
/// </summary>
public class CarInput : MonoBehaviour {

    private const float tiltSensitivity = 2;

    private CarMovement carMovement;
    private bool onScreenControls;

    void Start()
    {
        carMovement = GetComponent<CarMovement>();
        // A boarded car keeps the throttle its AI left (0 or less while braking): the player's car
        // drives at the one it starts with.
        carMovement.throttle = 0.5f;
        onScreenControls = PlayerPrefs.GetInt("OnScreenControls", 0) == 1;
    }

    void Update()
    {
        if (carMovement == null)
            return;
        if (onScreenControls)
        {
            if (Input.GetMouseButton(0))
                carMovement.inputX = Input.mousePosition.x < Screen.width / 2f ? -1 : 1;
            else
                carMovement.inputX = 0;
        }
        else
        {
            carMovement.inputX = Mathf.Clamp(Input.acceleration.x * tiltSensitivity, -1, 1);
        }
    }
}

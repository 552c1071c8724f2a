using UnityEngine;

/// <summary>
/// The on-screen nitro button of the older fuel HUD; buttonDown is true while it is held.
/// </summary>
public class NitroButton : MonoBehaviour {

    public static bool buttonDown = false;
}

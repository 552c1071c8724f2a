using UnityEngine;

/// <summary>
/// Grants gears once per instance when it starts, so every spawned copy pays out again.
/// </summary>
public class GiveGears : MonoBehaviour
{
    [SerializeField]
    int amount = 50;
    
	// Use this for initialization
	void Start()
    {
        Upgrades.instance.AddGearsWithAnimation(amount);
	}
}

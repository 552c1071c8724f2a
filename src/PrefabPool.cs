/*
 * Copies inspector-assigned prefabs, the siren clip and the reward entries into static fields, so
 * any script can reach them without holding a reference. Awake runs before the scene's Start
 * calls, so those calls can already read them.
 */
using UnityEngine;

public class PrefabPool : MonoBehaviour {

    [SerializeField]
    private GameObject Coin;
    [SerializeField]
    private GameObject Gear;
    [SerializeField]
    private GameObject[] Cars;
    [SerializeField]
    private GameObject SwatCar;
    [SerializeField]
    private GameObject[] Powerups;
    [SerializeField]
    private GameObject[] Characters;
    [SerializeField]
    private AudioClip Siren;
    [SerializeField]
    private RewardInfo[] Rewards;

    public static GameObject[] cars;
    public static GameObject coin;
    public static GameObject gear;
    public static GameObject swatCar;
    public static GameObject[] powerups;
    public static GameObject[] characters;
    public static AudioClip siren;
    public static RewardInfo[] rewards;
    public static float swatCarProbability;

	// Use this for initialization
	void Awake () {
        cars = Cars;
        coin = Coin;
        gear = Gear;
        swatCar = SwatCar;
        powerups = Powerups;
        characters = Characters;
        siren = Siren;
        rewards = Rewards;
        // The probability is zeroed unless ResetContainer.hasReset is set. When it is set, the
        // static value survives the scene reload.
        if (!ResetContainer.hasReset)
        {
            swatCarProbability = 0;
        }
	}
}

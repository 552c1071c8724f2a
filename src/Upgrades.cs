using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's gears, coins and upgrade levels, kept in SecurePlayerPrefs ("Gears", "Coins" and
/// one level per UpgradeType name). The first instance wins and lives across scenes.
/// </summary>
public class Upgrades : MonoBehaviour {

    public static Upgrades instance;

    public int gears;
    public int coins;
    /// <summary>
    /// True while gears fly to the gear counter, which then counts them up itself.
    /// </summary>
    [HideInInspector]
    public bool animating = false;
    /// <summary>
    /// The lives dialog that opened the shop, told when the shop closes.
    /// </summary>
    [HideInInspector]
    public LivesOnDeath livesOnDeath;

    [SerializeField]
    private GameObject animatedGear;
    [SerializeField]
    private int maxAnimatedGears = 10;

    private int[] levels = new int[System.Enum.GetValues(typeof(UpgradeType)).Length];
    private int[] upgradeCosts = new int[System.Enum.GetValues(typeof(UpgradeType)).Length];
    private List<GameObject> flyingGears = new List<GameObject>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        LoadUpgradesFromFile();
    }

    public void LoadUpgradesFromFile()
    {
        gears = SecurePlayerPrefs.GetInt("Gears");
        coins = SecurePlayerPrefs.GetInt("Coins");
        foreach (UpgradeType type in System.Enum.GetValues(typeof(UpgradeType)))
        {
            levels[(int)type] = SecurePlayerPrefs.GetInt(type.ToString());
        }
    }

    public void SaveUpgrades()
    {
        SecurePlayerPrefs.SetInt("Gears", gears);
        SecurePlayerPrefs.SetInt("Coins", coins);
        foreach (UpgradeType type in System.Enum.GetValues(typeof(UpgradeType)))
        {
            SecurePlayerPrefs.SetInt(type.ToString(), levels[(int)type]);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The in-game value of the current level, from UpgradeValues.
    /// </summary>
    public float GetUpgradeValue(UpgradeType type)
    {
        int level = Mathf.Clamp(levels[(int)type], 0, UpgradeValues.instance.GetMaxLevel(type));
        return UpgradeValues.instance.GetValue(type, level);
    }

    public void ModifyUpgradeLevel(UpgradeType type, int change)
    {
        levels[(int)type] += change;
    }

    public void ModifyCurrentUpgradeCost(UpgradeType type, int cost)
    {
        upgradeCosts[(int)type] = cost;
    }

    /// <summary>
    /// Adds and saves the gears at once. Where the scene has a gear counter, up to maxAnimatedGears
    /// gears fly to it and count up there as they land.
    /// </summary>
    public void AddGearsWithAnimation(int amount)
    {
        GearCounterAnimator counterAnimator = FindObjectOfType<GearCounterAnimator>();
        CurrencyCounter counter = counterAnimator != null ? counterAnimator.GetComponentInChildren<CurrencyCounter>() : null;
        if (counter != null && animatedGear != null && amount > 0)
        {
            animating = true;
            int count = Mathf.Min(amount, maxAnimatedGears);
            for (int i = 0; i < count; i++)
            {
                GameObject gear = (GameObject)Instantiate(animatedGear);
                gear.transform.SetParent(counterAnimator.transform.parent, false);
                gear.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                AnimatedGear animated = gear.GetComponent<AnimatedGear>();
                animated.gearCounter = counter;
                animated.counterAnimator = counterAnimator;
                animated.target = counterAnimator.GetComponent<RectTransform>();
                // The first gear carries the remainder, so together they add up to amount.
                animated.value = amount / count + (i == 0 ? amount % count : 0);
                flyingGears.Add(gear);
            }
            StartCoroutine(WaitForGears());
        }
        gears += amount;
        SaveUpgrades();
    }

    private IEnumerator WaitForGears()
    {
        while (flyingGears.Exists(gear => gear != null))
        {
            yield return null;
        }
        flyingGears.Clear();
        animating = false;
    }
}

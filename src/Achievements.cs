using UnityEngine;

/// <summary>
/// Counts achievement progress in PlayerPrefs ("Achievement" + type). When the count reaches the
/// goal from AchievementValues, the achievement (id: the type name) is reported as done.
/// </summary>
public class Achievements : MonoBehaviour {

    public static Achievements instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void AddProgress(AchievementType type, int amount)
    {
        int progress = PlayerPrefs.GetInt("Achievement" + type, 0);
        PlayerPrefs.SetInt("Achievement" + type, progress + amount);
        int goal = AchievementValues.instance != null ? AchievementValues.instance.GetMaxValue(type) : 0;
        // Reported once, on the step that reaches the goal.
        if (goal > 0 && progress < goal && progress + amount >= goal)
        {
            Social.ReportProgress(type.ToString(), 100.0, success => Debug.Log("Achievement " + type + (success ? " reported" : " not reported")));
        }
    }

    public void ResetAchievement(AchievementType type)
    {
        PlayerPrefs.SetInt("Achievement" + type, 0);
    }
}

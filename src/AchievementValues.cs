/*
 * Keeps one live instance reachable through a static field and looks up serialized achievement
 * entries by type, returning the first matching entry's numbers.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementValues : MonoBehaviour {

    public static AchievementValues instance;

    [SerializeField]
    private List<AchievementValue> values;

    void Awake() {

        // A second copy destroys its own GameObject, leaving the first one in place.
        if (instance == null) {
            instance = this;
      } else {
        Destroy(gameObject);
        return;
      }
    }

    public void Destroy() {
        instance = null;
    }


    public int GetMaxValue(AchievementType type) {
        foreach(AchievementValue value in values) {
            if (value.type == type)
                return value.maxValue;
        }
        // No entry for the type logs an error and yields 0.
        Debug.LogError("This is not supposed to happen");
        return 0;
    }

    public float GetValue(AchievementType type, int level) {
        foreach (AchievementValue value in values) {
            if (value.type == type)
                return value.value;
        }
        Debug.LogError("This is not supposed to happen");
        return 0;
    }


}

/*
 * On start, writes the distance score into this object's Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalculateScore : MonoBehaviour {

    [SerializeField]
    private ScoreType type;

    void Start()
    {
        GetComponent<Text>().text = ScoreSystem.GetDistanceScore().ToString();
    }
}

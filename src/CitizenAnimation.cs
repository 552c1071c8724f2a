/*
 * Starts the Animator on the state named by the chosen enum value. Each enum name must match an
 * Animator state name exactly.
 */
using UnityEngine;

public class CitizenAnimation : MonoBehaviour {

    enum animations { Idle_SittingOnGround, Idle_WipeMouth, Idle_CheckTime, Idle_Wave, Idle_LeaningAgainstWall, Idle_Smoking, Idle_SexyDance };

    [SerializeField]
    animations citizenAnimation;

    Animator animator;

    // Use this for initialization
    void Start () {
        animator = GetComponent<Animator>();
        animator.Play(citizenAnimation.ToString());
    }
}

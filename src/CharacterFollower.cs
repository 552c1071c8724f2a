/*
 * Each frame, places this UI element over the world character. The main camera gives the
 * character's 0–1 viewport position, which is scaled by the canvas size and shifted by half of it
 * so the canvas centre is zero; then offset is added. For example, viewport x 0.75 on an 800-wide
 * canvas gives 600 − 400 = 200.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class CharacterFollower : MonoBehaviour
{
    [SerializeField]
    GameObject worldCharacter;

    [SerializeField]
    RectTransform canvas;

    [SerializeField]
    Vector2 offset;

    RectTransform rectTransform;
    // Use this for initialization
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 posOnScreen = Camera.main.WorldToViewportPoint(worldCharacter.transform.position);

        Vector2 positionInCanvas = new Vector2(posOnScreen.x * canvas.sizeDelta.x - canvas.sizeDelta.x * 0.5f, posOnScreen.y * canvas.sizeDelta.y - canvas.sizeDelta.y * 0.5f) + offset;

        rectTransform.anchoredPosition = positionInCanvas;
    }
}

using UnityEngine;

/// <summary>
/// Shakes the main camera by tilting it at random, by up to 20 degrees per unit of intensity.
/// The intensity drops by decay every frame; a weaker shake does not cut a stronger one short.
/// </summary>
public class CameraShake : MonoBehaviour {

    private float intensity;
    private float decay;
    private Quaternion restRotation;

    public static void Parkinsons(float intensity, float decay)
    {
        if (Camera.main == null)
            return;
        CameraShake shake = Camera.main.GetComponent<CameraShake>();
        if (shake == null)
            shake = Camera.main.gameObject.AddComponent<CameraShake>();
        if (shake.intensity <= 0)
            shake.restRotation = shake.transform.localRotation;
        if (intensity > shake.intensity)
        {
            shake.intensity = intensity;
            shake.decay = decay;
        }
    }

    void LateUpdate()
    {
        if (intensity <= 0)
            return;
        intensity -= decay;
        float angle = intensity * 20;
        transform.localRotation = intensity <= 0 ? restRotation : restRotation * Quaternion.Euler(Random.Range(-angle, angle), Random.Range(-angle, angle), Random.Range(-angle, angle));
    }
}

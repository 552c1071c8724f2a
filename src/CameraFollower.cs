using UnityEngine;

/// <summary>
/// Keeps the camera at offset from its target, easing into place after a switch. The distance to
/// the target is kept while the world root is recentered, so the jump does not show.
/// </summary>
public class CameraFollower : MonoBehaviour {

    [SerializeField]
    private Vector3 offset = new Vector3(0, 6, -10);
    [SerializeField]
    private float smoothing = 4;

    private Transform target;
    private Vector3 currentOffset;

    /// <summary>
    /// The first target is taken at once; later ones are eased to from where the camera is.
    /// </summary>
    public void SwitchTarget(Transform newTarget)
    {
        currentOffset = target == null ? offset : transform.position - newTarget.position;
        if (target == null) transform.position = newTarget.position + offset;
        target = newTarget;
    }

    void LateUpdate()
    {
        if (target == null)
            return;
        currentOffset = Vector3.Lerp(currentOffset, offset, Time.deltaTime * smoothing);
        transform.position = target.position + currentOffset;
    }

    /// <summary>
    /// Stops following, so the wreck leaves the camera behind.
    /// </summary>
    public void Die()
    {
        target = null;
    }
}

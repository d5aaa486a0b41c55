/*
 * Keeps the camera at its starting offset from a target, easing toward that spot after other
 * updates each frame while holding its own z.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public float smoothTime = 0.12f;

    private Vector3 offset;
    private Vector3 velocity = Vector3.zero;

    void Start()
    {
        if (target == null)
        {
            Debug.LogError("CameraFollow: Target not assigned");
            enabled = false;
            return;
        }

        // The offset is fixed once from the scene layout. For example, a camera at (0,0,-10) and a
        // target at (2,1,0) give (-2,-1,-10).
        offset = transform.position - target.position;
    }

    void LateUpdate()
    {
        Vector3 targetPos = target.position + offset;
        // Keeps the camera's current depth, so only x and y follow the target.
        targetPos.z = transform.position.z;

        transform.position = Vector3.SmoothDamp(
            transform.position,
            targetPos,
            ref velocity,
            smoothTime
        );
    }
}

using UnityEngine;

/// <summary>
/// Keeps the camera on an orbit around target: _x yaw and _y pitch in degrees, _distance from
/// target. Disabled, it leaves the camera alone.
/// </summary>
public class OrbitCamera : MonoBehaviour
{
    public Transform target;
    public float _x = 0f;
    public float _y = 10f;
    public float _distance = 20f;

    void LateUpdate()
    {
        Quaternion rotation = Quaternion.Euler(_y, _x, 0f);
        transform.rotation = rotation;
        transform.position = target.position + rotation * new Vector3(0f, 0f, -_distance);
    }
}

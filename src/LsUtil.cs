using UnityEngine;

public class LsUtil
{
    /// <summary>
    /// Where the camera ray through a screen point meets the plane of inPlane (its position, normal
    /// along its forward).
    /// </summary>
    public static Vector3 CameraRayIntersectFromScreen(Camera inCamera, Transform inPlane, Vector3 inScreenPosition)
    {
        Ray ray = inCamera.ScreenPointToRay(inScreenPosition);
        Vector3 normal = inPlane.forward;
        float distance = Vector3.Dot(inPlane.position - ray.origin, normal) / Vector3.Dot(ray.direction, normal);
        return ray.origin + ray.direction * distance;
    }

    /// <summary>
    /// The point of the plane of inPlane seen at the screen position of a world point.
    /// </summary>
    public static Vector3 CameraRayIntersectFromWorld(Camera inCamera, Transform inPlane, Vector3 inWorldPosition)
    {
        return CameraRayIntersectFromScreen(inCamera, inPlane, inCamera.WorldToScreenPoint(inWorldPosition));
    }

    /// <summary>
    /// Screen point to the world point at the depth of the z = 0 plane.
    /// </summary>
    public static Vector3 GetWorldFromScreen(Vector2 inScreenPosition, Camera inCamera)
    {
        return inCamera.ScreenToWorldPoint(new Vector3(inScreenPosition.x, inScreenPosition.y, -inCamera.transform.position.z));
    }

    public static Vector2 GetScreenFromWorld(Vector3 inWorldPosition, Camera inCamera)
    {
        Vector3 screenPosition = inCamera.WorldToScreenPoint(inWorldPosition);
        return new Vector2(screenPosition.x, screenPosition.y);
    }

    /// <summary>
    /// Sets the layer of the object and all its children, inactive ones included.
    /// </summary>
    public static void SetLayerReculsively(GameObject inTarget, int inLayer)
    {
        foreach (Transform child in inTarget.GetComponentsInChildren<Transform>(true))
        {
            child.gameObject.layer = inLayer;
        }
    }
}

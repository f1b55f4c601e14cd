/*
 * Base for units driven by LsState. It caches components, converts positions between screen and
 * world through the main camera, and keeps a health value that is refilled on every enable.
 */
using UnityEngine;

public class N5Unit<T> : LsState<T>
{
    public Vector2 moveDirection = Vector2.up;
    public float moveSpeed;
    public Vector2 targetPosition = Vector2.zero;

    protected int health;

    protected Transform transformCache;
    protected Rigidbody rigidBodyCache;
    protected Animator animatorCache;

    /// <summary>
    /// Value that health is reset to on enable; the enemy HP bar also divides by it.
    /// </summary>
    protected int healthBackup;

    //---------------------------------------------------------------------
    protected void Awake()
    {
        transformCache = this.transform;
        rigidBodyCache = this.gameObject.GetComponent<Rigidbody>();
        animatorCache = this.gameObject.GetComponentInChildren<Animator>();

        // Normalized once so only the heading is kept; for example, (0,2) becomes (0,1).
        moveDirection = Vector3.Normalize(moveDirection);

        healthBackup = health;
    }

    protected void OnEnable()
    {
        // Coroutines from the previous life are stopped and health is refilled, so a reused object
        // starts fresh.
        StopAllCoroutines();
        health = healthBackup;
    }

    //---------------------------------------------------------------------
    public void SetPosition(Vector2 inPosition)
    {
        Vector3 worldPosition = LsUtil.GetWorldFromScreen(inPosition, Camera.main);
        // Keeps the current depth, so only x and y come from the screen point.
        worldPosition.z = transformCache.position.z;
        transformCache.position = worldPosition;
    }

    public void SetPosition(float screenX, float screenY)
    {
        SetPosition(new Vector2(screenX, screenY));
    }

    public Vector2 GetPosition()
    {
        return LsUtil.GetScreenFromWorld(transformCache.position, Camera.main);
    }

    public float GetPositionX()
    {
        return GetPosition().x;
    }

    public float GetPositionY()
    {
        return GetPosition().y;
    }

    public void InitHealth(int inValue)
    {
        // Sets both values, so the next enable restores this health and not the value captured in
        // Awake.
        healthBackup = health = inValue;
    }
}

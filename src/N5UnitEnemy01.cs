/*
 * Normal enemy whose state coroutines wait while the state is unchanged and then call NextState.
 * Entering DEAD broadcasts kill, removal and death-sound events and stops all child effects.
 * Collisions get the base damage handling plus a hit effect at the first contact point, limited to
 * one effect per 0.1 s of real time.
 */
using UnityEngine;
using System.Collections;

public class N5UnitEnemy01 : N5UnitEnemyBase
{
    /// <summary>
    /// Minimum real-time gap between two hit effects on this enemy.
    /// </summary>
    const float constCollideSkipTime = 0.1f;
    float prevCollideTime;

    //---------------------------------------------------------------------
    void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        base.OnEnable();
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    void OnDestroy()
    {
        base.OnDestroy();
    }

    void OnCollisionEnter(Collision inCollider)
    {
        base.OnCollisionEnter(inCollider);

        // Real time is used, so the limit holds whatever the timeScale; for example, hits at 1.00
        // s and 1.05 s play only one effect.
        if (inCollider.contacts.Length > 0 && Time.realtimeSinceStartup - prevCollideTime > constCollideSkipTime)
        {
            N5FxControl.PlayOnce("CFXM_Hit_NormalMob", inCollider.contacts[0].point, 0.5f);
            prevCollideTime = Time.realtimeSinceStartup;
        }
    }

    //---------------------------------------------------------------------    
    IEnumerator READY_STATE()
    {
        AdjustAngleFromTileX();
        
        while (m_State == State.READY)
        {
            yield return null;
        }

        NextState();
    }

    IEnumerator ALIVE_STATE()
    {
        while (m_State == State.ALIVE)
        {
            yield return null;
        }

        NextState();
    }

    IEnumerator DEAD_STATE()
    {
        // For this type the kill event is sent before removal; the leader sends them in the
        // reverse order.
        LsEventListener.Broadcast("EVENT_KILL_ENEMY", this);
        LsEventListener.Broadcast("EVENT_REMOVE_ENEMY", this);
        LsEventListener.Broadcast("EVENT_PLAY_SOUND_FX", SOUND_FX.MOB_DEATH);

        foreach (N5FxControl fxControl in arrayFx)
        {
            fxControl.Stop();
        }

        while (m_State == State.DEAD)
        {
            yield return null;
        }

        NextState();
    }
}

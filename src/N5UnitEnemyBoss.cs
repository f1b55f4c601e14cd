/*
 * Boss enemy with the same wait-then-NextState coroutines as the normal enemy. Its hit effect is
 * skipped once health is 0. Its DEAD state sends a boss-kill event with an extra 0 argument, then
 * the death sound and removal events. All child effects are stopped on death.
 */
using UnityEngine;
using System.Collections;

public class N5UnitEnemyBoss : N5UnitEnemyBase 
{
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

        // The health check runs after the base damage, so the killing blow shows no boss hit
        // effect; effects are also limited to one per 0.1 s of real time.
        if (inCollider.contacts.Length > 0 && health > 0 && Time.realtimeSinceStartup - prevCollideTime > constCollideSkipTime)
        {   
            N5FxControl.PlayOnce("CFXM_Hit_Boss", inCollider.contacts[0].point, 0.5f);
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
        // The boss sends its own kill event in place of EVENT_KILL_ENEMY, and sends the sound
        // before removal.
        LsEventListener.Broadcast("EVENT_KILL_ENEMY_BOSS", this, 0f);
        LsEventListener.Broadcast("EVENT_PLAY_SOUND_FX", SOUND_FX.MOB_DEATH);
        LsEventListener.Broadcast("EVENT_REMOVE_ENEMY", this);

        foreach (N5FxControl fxControl in arrayFx)
        {
            fxControl.Stop();
        }

        // Holds until another state is set, then advances with NextState.
        while (m_State == State.DEAD)
        {
            yield return null;
        }

        NextState();
    }


}

/*
 * Leader enemy with the same wait-then-NextState states as the other enemies. It plays the boss
 * hit effect on every collision that has contacts, with no time limit or health check, so rapid
 * collisions each spawn one effect.
 */
using UnityEngine;
using System.Collections;

public class N5UnitEnemyLeader : N5UnitEnemyBase 
{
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

        if (inCollider.contacts.Length > 0)
        {
            // Runs on each contact event, even after health has reached 0.
            N5FxControl.PlayOnce("CFXM_Hit_Boss", inCollider.contacts[0].point, 0.5f);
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
        // Removal is broadcast before the kill event here, the reverse of the normal enemy's
        // order.
        LsEventListener.Broadcast("EVENT_REMOVE_ENEMY", this);
        LsEventListener.Broadcast("EVENT_KILL_ENEMY", this);
        LsEventListener.Broadcast("EVENT_PLAY_SOUND_FX", SOUND_FX.MOB_DEATH);

        // Every child effect is stopped as the leader dies.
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

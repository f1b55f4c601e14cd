/*
 * Drives a pooled, physics-driven unit that is fired in a direction, steered while it flies, and
 * set back to READY when it collides with something on layer 13. OnEnable resets it to READY and
 * passes control to the generic base state machine; Fire and Retreat only choose the next state,
 * and each state coroutine loops while m_State still matches, then calls NextState. speedCurrent
 * is shared: Fire sets it, IncreaseSpeed scales it, and the FIRE and RETREAT loops steer the
 * rigidbody toward it every physics step. isPause is set from outside, and while it is true both
 * loops wait for the next physics step and change nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class N5UnitMyBase : N5Unit<N5UnitMyBase.UNITSTATE> {
    /// <summary>
    /// Set by the player controller during a pause; the FIRE and RETREAT loops stop steering but
    /// stay in their state.
    /// </summary>
    [HideInInspector]
    public bool isPause = false;

    public SkinnedMeshRenderer skMeshBody;
    /// <summary>
    /// Indexed by level minus one in SetLevel, so level 1 uses element 0.
    /// </summary>
    public Texture[] arrayLevelTexture;


    /// <summary>
    /// Target speed for steering: Fire sets it, IncreaseSpeed multiplies it, and the FIRE and
    /// RETREAT loops read it each physics step.
    /// </summary>
    protected float speedCurrent = 0f;
    [HideInInspector]
    protected int level = 1;

    protected Animator animControl;
    protected Renderer[] arrayRenderer; 

    public float fireDelay = 0.5f;
    public float fireSpeed = 5f;

	protected void Awake () {
        base.Awake();

        //Set Variables
        animControl = gameObject.GetComponentInChildren<Animator>();
        // Cached once; Show toggles exactly these renderers.
        arrayRenderer = GetComponentsInChildren<Renderer>();

        var collider = gameObject.GetComponent<SphereCollider>();
        // The radius comes from shared config, so every unit of this type gets the same size.
        collider.radius = N5Config.Static.unitRadius;
    }

    protected void OnEnable () {
        // Clears coroutines left from an earlier use, since pooled objects are enabled again
        // rather than created new.
        StopAllCoroutines();
        LsUtil.SetLayerReculsively(gameObject, LayerMask.NameToLayer("unit"));
        SetNextState(UNITSTATE.READY);
        NextState(); // Give control to the State Machine
    }

    protected void Start () {
     
    }
    protected void OnDestroy () {
 
    }
    protected void FixedUpdate () {
   
    }
    protected void OnCollisionEnter(Collision inCollider) {
        // A collision with layer 13 counts as landing: the grounded event carries this unit, and
        // READY ends the FIRE or RETREAT loop.
        if (inCollider.gameObject.layer == 13) {
            LsEventListener.Broadcast("EVENT_UNIT_GROUNDED", this);
            SetNextState(UNITSTATE.READY);
        }
    }
    public void Fire(Vector3 inDirection) {

        transformCache.LookAt(transformCache.position + inDirection, Vector3.up);
		// For example, direction (0,0,1) with fireSpeed 5 gives velocity (0,0,5) and speedCurrent
		// 5.
		rigidBodyCache.velocity =  inDirection * fireSpeed;
		speedCurrent = fireSpeed;

		SetNextState(UNITSTATE.FIRE);
    }
    public void SetTriggerOnAnimator(string inTrigger) {
        animControl.SetTrigger(inTrigger);
    }
    public void SetAnimatorSpeed(float inSpeed) {
        animControl.speed = inSpeed;
    }
	public void IncreaseSpeed(float inRatio) {
		// Changes only the steering target, so the loops move the velocity to the new speed; for
		// example, 5 * 1.5 becomes 7.5.
		speedCurrent *= inRatio;
	}
    public void SetLevel(int inLevel) {
        // There is no range check, so inLevel must lie between 1 and arrayLevelTexture.Length.
        int index = inLevel - 1;
        skMeshBody.material.mainTexture = arrayLevelTexture[index];
        level = inLevel;
    }
    public int GetLevel() {
        return level;
    }
    public void Show(bool inShow) {
        for (int aIndex = 0; aIndex < arrayRenderer.Length; aIndex++) {
            arrayRenderer[aIndex].enabled = inShow;
        }
    }
    #region for StateMachine
	protected Vector3 retreatTarget = Vector3.zero;

    public void Retreat(Vector3 inTarget) {
        retreatTarget = inTarget;

        SetNextState(UNITSTATE.RETREAT);
    }
    protected IEnumerator READY_STATE() {
        while (m_State == UNITSTATE.READY) {
			yield return null;
		}
		NextState();
    }

	protected IEnumerator RETREAT_STATE() {

		// The last velocity seen while moving; it is written back when the body nearly stops, so
		// the unit keeps going.
		Vector3 velocityPrev = Vector3.zero;
		while (m_State == UNITSTATE.RETREAT) {
            if (isPause == true) {
                yield return new WaitForFixedUpdate();
                continue;
            }
			if (rigidBodyCache.velocity.sqrMagnitude > float.Epsilon) {
				velocityPrev = rigidBodyCache.velocity;
				Vector3 velocityNormalized = rigidBodyCache.velocity.normalized;
				Quaternion rotationCurrent = Quaternion.LookRotation(velocityNormalized, Vector3.up);
				// Turns the body toward its travel direction by a share of the gap, for example
				// 0.02 * 20 = 0.4 per step.
				rigidBodyCache.rotation = Quaternion.Slerp(rigidBodyCache.rotation, rotationCurrent, Time.fixedDeltaTime*20);

				Vector3 directionToTarget = retreatTarget - transformCache.position;
				directionToTarget = directionToTarget.normalized;
				// Flattened after normalizing, so the length can fall below 1; a target straight
				// above or below gives zero, and steering is skipped.
				directionToTarget.y = 0f;
				
				if (directionToTarget.sqrMagnitude > float.Epsilon) {
					// Turns the heading toward the target by at most fixedDeltaTime*10 radians per
					// step, for example 0.2 at a 0.02 s step.
					Vector3 velocityCurrent = Vector3.RotateTowards(velocityNormalized, directionToTarget,  Time.fixedDeltaTime*10f, 0f);
					// Retreat runs at 1.5 times the current speed, so 5 becomes 7.5.
					var targetVelocity = velocityCurrent.normalized * speedCurrent * 1.5f;
					rigidBodyCache.velocity = targetVelocity;
				}
			} else {
				rigidBodyCache.velocity = velocityPrev;
			}

			
			yield return new WaitForFixedUpdate();
			
		}

        NextState();
    }
	protected IEnumerator FIRE_STATE() {
		SetTriggerOnAnimator("run");
		Vector3 velocityPrev = Vector3.zero;
		while (m_State == UNITSTATE.FIRE) {

            if (isPause == true) {
                yield return new WaitForFixedUpdate();
                continue;
            }
			// The threshold is squared, so below speed 1 the unit counts as stalled and gets its
			// previous velocity back.
			if (rigidBodyCache.velocity.sqrMagnitude > 1f) {
				velocityPrev = rigidBodyCache.velocity;
				Vector3 velocityNormalized = rigidBodyCache.velocity.normalized;
				Quaternion rotationCurrent = Quaternion.LookRotation(velocityNormalized, Vector3.up);
				rigidBodyCache.rotation = Quaternion.Slerp(rigidBodyCache.rotation, rotationCurrent, Time.fixedDeltaTime*20);

				Vector3 velocityCurrent = rigidBodyCache.velocity;
				var targetVelocity = velocityCurrent.normalized * speedCurrent;

				// Eases the speed toward speedCurrent while keeping the current direction, so a
				// bounce or speed-up spreads over several steps.
				rigidBodyCache.velocity = Vector3.Lerp(rigidBodyCache.velocity, targetVelocity, Time.fixedDeltaTime * 1f);
			} else {
				rigidBodyCache.velocity = velocityPrev;
			}

			yield return new WaitForFixedUpdate();
		}

        NextState();
    }

    public enum UNITSTATE {
        READY,
        FIRE,
        RETREAT,
        END
    }

    #endregion //for StateMachine
}

/*
 * Runs the player's turn: it turns screen touches into an aim on the ground, fires the owned units
 * one by one, and waits for them to land before it moves along x and goes back to IDLE. Awake
 * subscribes to events, and the handlers below share the event names; each state coroutine loops
 * while m_State matches, then calls NextState. IDLE builds listUnitMine from the inventory through
 * the object pool, AIM draws the aim line, ATTACK fires, and then WAIT or RETREAT follows
 * depending on whether monsters remain. Going back to IDLE needs both enemyReady and unitReady,
 * which IDLE clears, and readyNextPosition blocks StartAim until the move to the new spot has
 * finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class N5UnitPlayer : N5Unit<N5UnitPlayer.PLAYERSTATE> {

    public Transform arrowMark;
    public Transform retreatPoint;

    public N5GuideLine guideLine;
    public LineRenderer lineRenderer;
	public Material lineMaterial;
	
	Vector3 clickPosition = Vector3.zero;
    Vector3 clickPositionWorld = Vector3.zero;
    Vector3 currentPosition = Vector3.zero;
    Camera cameraMain;
    bool pauseAttack = false;
    int willAddUnitNumber = 0;
    /// <summary>
    /// Units taken from the pool for the current turn; filled when IDLE ends, and returned to the
    /// pool in Reset or one at a time as each lands.
    /// </summary>
    List<N5UnitMyBase> listUnitMine = new List<N5UnitMyBase>();
    /// <summary>
    /// A bit mask for the "ground_touch" layer; for example, layer 8 gives 1 &lt;&lt; 8 = 256.
    /// </summary>
    int layerMaskGroundTouch = 0;
    RaycastHit hitInfo;
    Vector3 fireDirection;
    /// <summary>
    /// Counts the grounded units of the current volley and is reset to 0 once it reaches the list
    /// size.
    /// </summary>
    int arrivedCount = 0;
    Animator animControl;
    /// <summary>
    /// True only while IDLE runs, so StartAim refuses input outside IDLE.
    /// </summary>
    bool IdleInited;
    /// <summary>
    /// Cleared when an attack starts and set again in Reset or when the move to the next spot
    /// finishes.
    /// </summary>
    bool readyNextPosition = false;
    bool fireDone = false;

    bool enemyReady = false;
    bool unitReady = false;

    /// <summary>
    /// Velocities saved when a pause starts, matched by index to listUnitMine when play resumes.
    /// </summary>
    List<Vector3> listVelocityTemp = new List<Vector3>();
    List<Vector3> listAngularVTemp = new List<Vector3>();

    IEnumerator CoroutineAuto() {
        yield return null;
    }
    void SetAutoPlay() {
    }

    #region for MonoBehaviour
	void Awake () {
		base.Awake();
        cameraMain = Camera.main;
        layerMaskGroundTouch = 1 << LayerMask.NameToLayer("ground_touch");
        LsEventListener.AddListener("EVENT_UNIT_GROUNDED", this);
        LsEventListener.AddListener("EVENT_ENEMY_READY_DONE", this);
        LsEventListener.AddListener("EVENT_PAUSE_PLAYER", this);
        LsEventListener.AddListener("EVENT_UI_MSG_CENTER", this);
		LsEventListener.AddListener("EVENT_END_OF_GAME", this);

        animControl = GetComponentInChildren<Animator>();
	}

    void OnDestroy () {
        // Removes this object from every event it subscribed to in Awake.
        LsEventListener.RemoveListener(this);
	}
    #endregion //for MonoBehaviour

    #region for PUBLIC Functions
    public void StartGame() {
        // Stops any running state coroutine before jumping straight to IDLE.
        StopAllCoroutines();
        Goto(PLAYERSTATE.IDLE);
    }

	public bool StartAim(Vector3 inClick) {
		
		// Both must hold: IDLE has started, and the previous move has finished.
		if (IdleInited == false || readyNextPosition == false) {
			return false;
		}

		clickPosition = inClick;
		// The click counts only if its ray hits the ground_touch layer; clickPositionWorld becomes
		// the start of the line.
		bool isHit = GetWorldFromScreen(inClick, out clickPositionWorld);

		if (isHit == true) {
			SetNextState(PLAYERSTATE.AIM);
			currentPosition = clickPosition;
			return true;
		}
		return false;
	}

    public void CancelAim() {
        if (m_State != PLAYERSTATE.IDLE) {
            SetNextState(PLAYERSTATE.IDLE);
            lineRenderer.gameObject.SetActive(false);
            guideLine.gameObject.SetActive(false);
        }
    }
    #endregion //for PUBLIC Functions

    public void Reset() {
        lineRenderer.gameObject.SetActive(false);
        guideLine.gameObject.SetActive(false);
        willAddUnitNumber = 0;
        arrivedCount = 0;
        readyNextPosition = true;
        foreach (N5UnitMyBase aUnit in listUnitMine) {
            LsObjectPool.Static.Return(aUnit.gameObject);
        }
        listUnitMine.Clear();
        StopAllCoroutines();
        animControl.Rebind();

        SetAutoPlay();
    }
    public void LockAim(bool isLock) {
        // AIM and AIM_LOCK only switch into each other; any other state is left as it is.
        if (m_State == PLAYERSTATE.AIM && isLock) {
            SetNextState(PLAYERSTATE.AIM_LOCK);
        }
        if (m_State == PLAYERSTATE.AIM_LOCK && isLock == false) {
            SetNextState(PLAYERSTATE.AIM);

        }
    }
	public void Drag(Vector3 inPosition) {
		currentPosition = inPosition;
    }
    
    public void Attack() {
        // Ignored unless aiming, so a release in any other state fires nothing.
        if (m_State != PLAYERSTATE.AIM && m_State != PLAYERSTATE.AIM_LOCK) {
            return;
        }

        SetNextState(PLAYERSTATE.ATTACK);
        LsEventListener.Broadcast("EVENT_UI_KNIGHT_ANIMATION", "run");
    }

    public void AddUnitCount(int addCount) {
        willAddUnitNumber += addCount;
    }

    public bool IsHitGround(Vector3 inScreenPos) {
        Ray aRay = cameraMain.ScreenPointToRay(inScreenPos);
        // Also overwrites hitInfo, which GetWorldFromScreen uses too.
        bool isHitted = Physics.Raycast(aRay, out hitInfo, float.MaxValue, layerMaskGroundTouch);
        return isHitted;
    }

    #region Private Functions
    void AddUnit(int level) {
        // Every unit comes from the same pool key; only the texture level differs.
        GameObject aObj = LsObjectPool.Static.Take("UNIT_01");
        N5UnitMyBase unit = aObj.GetComponent<N5UnitMyBase>();
        unit.SetLevel(level);
        listUnitMine.Add(unit);
    }

    bool GetWorldFromScreen(Vector3 inScreenPos, out Vector3 inWorldPos) {
        Ray aRay = cameraMain.ScreenPointToRay(inScreenPos);
        bool isHitted = Physics.Raycast(aRay, out hitInfo, float.MaxValue, layerMaskGroundTouch);
        // Zero on a miss, so callers must check the return value.
        inWorldPos = Vector3.zero;
        if (isHitted == true) {
            inWorldPos = hitInfo.point;
            return true;
        } else {
			return false;
		}
    }
    void MoveToNextPosition() {
        Vector3 target = transformCache.position;
        // The next x is the first unit's x, clamped to -10..10, while y and z stay the player's
        // own; a unit at x=14 gives 10.
        target.x = listUnitMine[0].transform.position.x;
        target.x = Mathf.Clamp(target.x, -10, 10);
        // Stopped first so that two moves never run at once.
        StopCoroutine("CoroutineMoveToGrounded");
        StartCoroutine("CoroutineMoveToGrounded", target);
    }
    IEnumerator CoroutineMoveToGrounded(Vector3 inTarget) {
        while (true) {
            // Closes a share of the gap each frame, for example 10 * 0.016 = 0.16, so it slows
            // near the end and needs the snap below.
            transformCache.position = Vector3.Lerp(transformCache.position, inTarget, Time.deltaTime * 10);
            Vector3 length = transformCache.position - inTarget;

            // Snaps once within 0.001 units, since 0.001 squared is 0.000001.
            if (length.sqrMagnitude < 0.000001f) {
                transformCache.position = inTarget;
                break;
            }
            yield return null;
        }

        readyNextPosition = true;
    }


    #endregion

    #region for IListener
    void EVENT_UNIT_GROUNDED(N5UnitMyBase inUnitMine) {
        LsObjectPool.Static.Return(inUnitMine.gameObject);

        arrivedCount++;
        // The first landing after firing has finished starts the move; landings during ATTACK are
        // handled after its loop.
        if (arrivedCount == 1 && fireDone == true) {
            MoveToNextPosition();
        }

        if (arrivedCount >= listUnitMine.Count) {
            arrivedCount = 0;
            LsEventListener.Broadcast("EVENT_UNIT_ARRIVE_DONE");
            LsEventListener.Broadcast("EVENT_UI_KNIGHT_ANIMATION", "idle");
            if (arrivedCount < 1 && listUnitMine.Count > 0) {
                unitReady = true;
                // IDLE needs this and the enemy side's ready event, whichever comes last.
                if (enemyReady && unitReady) {
                    SetNextState(PLAYERSTATE.IDLE);
                }
            }
        }
    }

    void EVENT_ENEMY_READY_DONE() {
        enemyReady = true;
        if (enemyReady && unitReady) {
            SetNextState(PLAYERSTATE.IDLE);
        }
    }
    void EVENT_PAUSE_PLAYER(bool isPause, GameObject exceptObject) {
        pauseAttack = isPause;
        if (pauseAttack == true) {
            // The snapshot is rebuilt on each pause, and resuming reads it by index, so the unit
            // list must not change in between.
            listVelocityTemp.Clear();
            listAngularVTemp.Clear();
            for (int aIndex = 0; aIndex < listUnitMine.Count; aIndex++) {
                Rigidbody rigidTemp = listUnitMine[aIndex].gameObject.GetComponent<Rigidbody>();
                listVelocityTemp.Add(rigidTemp.velocity);
                rigidTemp.velocity = Vector3.zero;
                listAngularVTemp.Add(rigidTemp.angularVelocity);
                rigidTemp.angularVelocity = Vector3.zero;
                listUnitMine[aIndex].isPause = true;
                rigidTemp.isKinematic = true;
                // With a non-null exceptObject every other unit is hidden; with null, none are
                // hidden.
                if (exceptObject && exceptObject != listUnitMine[aIndex].gameObject) {
                    listUnitMine[aIndex].Show(false);
                }
            }
        } else {
            for (int aIndex = 0; aIndex < listUnitMine.Count; aIndex++) {
                Rigidbody rigidTemp = listUnitMine[aIndex].gameObject.GetComponent<Rigidbody>();
                rigidTemp.velocity = listVelocityTemp[aIndex];
                rigidTemp.angularVelocity = listAngularVTemp[aIndex];
                listUnitMine[aIndex].isPause = false;
                rigidTemp.isKinematic = false;
                // Resuming shows every unit, hidden or not.
                listUnitMine[aIndex].Show(true);
            }
        }
    }

    void EVENT_UI_MSG_CENTER(N5GameMaster.MSG_CENTER inAlert) {
        animControl.SetTrigger("alert");
    }

	void EVENT_END_OF_GAME() {
	}
    #endregion

    #region for STATE MACHINE
    public enum PLAYERSTATE {
        IDLE,
        AIM,
        AIM_LOCK,
        ATTACK,
        RETREAT,
        WAIT,
        END
    }

    IEnumerator IDLE_STATE() {
        // Clears the per-turn flags so the next return to IDLE waits for fresh ready events.
        fireDone = false;
        unitReady = false;
        enemyReady = false;
        guideLine.gameObject.SetActive(true);
        IdleInited = true;
        LsEventListener.Broadcast("EVENT_PLAYER_STATE", m_State);
        
        StartCoroutine("CoroutineAuto");
        
        while (m_State == PLAYERSTATE.IDLE) {
            yield return null;
        }
        
        guideLine.gameObject.SetActive(true);
        guideLine.Aiming();

        // Leaving IDLE rebuilds the unit list from the inventory, with one pooled unit per entry.
        listUnitMine.Clear();
        var listUnit = N5Inven.Static.GetUnitList();
        foreach (N5Inven.Unit aUnit in listUnit) {
            AddUnit(aUnit.level);
        }
        willAddUnitNumber = 0;
        IdleInited = false;
        NextState();
    }

    IEnumerator AIM_STATE() {
        LsEventListener.Broadcast("EVENT_PLAYER_STATE", m_State);
        while (m_State == PLAYERSTATE.AIM) {
			// When the pointer hasn't moved, the point is moved one pixel up so the two world
			// points differ and the direction is not zero.
			if (clickPosition == currentPosition) {
				currentPosition = clickPosition + Vector3.up;
			}

			Vector3 currentPositionWorld;
			bool isHitted = GetWorldFromScreen(currentPosition, out currentPositionWorld);

			if (isHitted == true) {
				Vector3 clickPositionWorldTemp = clickPositionWorld;
				lineRenderer.SetPosition(0, clickPositionWorld);
				lineRenderer.SetPosition(1, currentPositionWorld);
				if (lineRenderer.gameObject.activeSelf == false) {
					lineRenderer.gameObject.SetActive(true);
				}

				fireDirection = currentPositionWorld - clickPositionWorld;
				
				fireDirection = fireDirection.normalized;

				// Angle gives 0..180 and the dot with right gives the sign; for example, a
				// right-forward aim gives +45 and a left-forward aim gives -45.
				float angleBetween = Vector3.Angle(Vector3.forward, fireDirection);
				float dotProduct = Vector3.Dot(fireDirection, Vector3.right);
				guideLine.UpdateAimDirection(dotProduct > 0f ? angleBetween : -angleBetween);
			}

            yield return null;
        }
		NextState();
		
	}

    IEnumerator AIM_LOCK_STATE() {
        // Red while locked; set back to white on leaving.
        lineRenderer.material.color = Color.red;
        LsEventListener.Broadcast("EVENT_PLAYER_STATE", m_State);
        while (m_State == PLAYERSTATE.AIM_LOCK) {
            yield return null;
        }
        lineRenderer.material.color = Color.white;
        NextState();
    }

    IEnumerator ATTACK_STATE() {
        animControl.SetTrigger("attack");
        readyNextPosition = false;
        lineRenderer.gameObject.SetActive(false);
        guideLine.gameObject.SetActive(false);
        LsEventListener.Broadcast("EVENT_PLAYER_STATE", m_State);
        N5EnemyForce enemyForce = N5GameMaster.Static.enemyForce;
        int aIndex = 0;
        // Fires in list order with each unit's fireDelay between shots, and holds while paused.
        while (aIndex < listUnitMine.Count) {
            while (pauseAttack == true) {
                yield return null;
            }
            N5UnitMyBase myUnit = listUnitMine[aIndex];
            // Once no monsters remain, the units left are reported as grounded without being
            // fired; this object also listens for that event.
            if (enemyForce.IsThereAnyMonster() == true) {
                myUnit.gameObject.SetActive(true);
                myUnit.transform.position = arrowMark.transform.position;
                myUnit.Fire(guideLine.GetCurrentAimDirection());
				yield return new WaitForSeconds(myUnit.fireDelay);
			} else {
			    LsEventListener.Broadcast("EVENT_UNIT_GROUNDED", myUnit);
			}
            aIndex++;
        }
        animControl.SetTrigger("idle");
        fireDone = true;
        // Covers units that landed before firing finished, when the grounded handler skipped the
        // move (all of them, when unitReady is set and the count already went back to 0), and a
        // shot at an empty field, where every unit counts as landed at once.
        if (arrivedCount > 0 || unitReady || enemyForce.IsThereAnyMonster() == false) {
            MoveToNextPosition();
        }
        // WAIT while monsters remain, so landings and the enemy's ready event can bring back IDLE;
        // otherwise RETREAT.
        if (enemyForce.IsThereAnyMonster() == true) {
            SetNextState(PLAYERSTATE.WAIT);
        } else {
            SetNextState(PLAYERSTATE.RETREAT);
        }
        NextState();
    }

    IEnumerator RETREAT_STATE() {
        LsEventListener.Broadcast("EVENT_PLAYER_STATE", m_State);
        yield return new WaitForSeconds(0.25f);
        animControl.SetTrigger("Spell_Thunder");
        yield return new WaitForSeconds(0.5f);
        int aIndex = 0;
        // Only units still active, meaning still flying, are sent back; landed ones are already
        // back in the pool.
        while (aIndex < listUnitMine.Count) {

            N5UnitMyBase myUnit = listUnitMine[aIndex];
            if (myUnit.gameObject.activeSelf == true) {

                myUnit.Retreat(retreatPoint.position);
            }
            aIndex++;
        }
        
        yield return new WaitForSeconds(1f);
        LsEventListener.Broadcast("EVENT_ALL_CLEAR");

		// Stays here until other code changes the state.
		while (m_State == PLAYERSTATE.RETREAT) {
			yield return null;
		}
		NextState();
    }

    IEnumerator WAIT_STATE() {
        bool speedUp = false;
        float accumTime = 0f;

        LsEventListener.Broadcast("EVENT_PLAYER_STATE", m_State);
        N5EnemyForce enemyForce = N5GameMaster.Static.enemyForce;
        while (m_State == PLAYERSTATE.WAIT) {
            while (pauseAttack == true) {
                yield return null;
            }
               
            // The speed-up happens once per WAIT, after speedIncreaseTime seconds; for example,
            // ratio 1.5 turns speed 5 into 7.5.
            if (speedUp == false && accumTime > N5Config.Static.speedIncreaseTime) {
                speedUp = true;
                LsEventListener.Broadcast("EVENT_UNIT_SPEEDUP", true);
                int aIndex = 0;
                while (aIndex < listUnitMine.Count) {
                    N5UnitMyBase myUnit = listUnitMine[aIndex];
                    myUnit.IncreaseSpeed(N5Config.Static.speedIncreaseRatio);
                    aIndex++;
                }
            }
            accumTime += Time.deltaTime;

            if (enemyForce.IsThereAnyMonster() == false) {
				SetNextState(PLAYERSTATE.RETREAT);
            }
			
			// After 90 s every unit still in flight is forced grounded; landed units are already back
			// in the pool, inactive.
			if (accumTime > 90f) {
				foreach (N5UnitMyBase aUnit in listUnitMine) {
					if (aUnit.gameObject.activeSelf) {
						EVENT_UNIT_GROUNDED(aUnit);
					}
				}
			}
			yield return null;
		}
        // Cancels the speed-up announcement on leaving WAIT.
        LsEventListener.Broadcast("EVENT_UNIT_SPEEDUP", false);
        NextState();
    }
    #endregion //for STATE MACHINE
}

/*
 * Burns one column of the enemy grid. StartSpell(int) stores the column, then the base state
 * machine runs READY_STATE, which goes straight on to ACTIVE_STATE. That state lays pooled fire
 * effects down the column one tile every 0.1 s, waits delayDamage, and damages each distinct
 * monster found in the column once. It then waits out duration before returning the effects to the
 * pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class N5SpellFireball : N5Spell {
	
	private N5EnemyForce enemyForce;
	
	public float delayDamage = 1.0f;
	
	private int attackTileX = 1;
	
	private List<GameObject> listThrowMark = new List<GameObject>();
	/// <summary>
	/// Holds monsters gathered from the column so that a monster returned for several tiles is
	/// damaged only once; cleared after each cast.
	/// </summary>
	private List<N5UnitEnemyBase> listMonsterTemp = new List<N5UnitEnemyBase>();
	private List<GameObject> listFireball = new List<GameObject>();
	
	void Awake() {
		enemyForce = GetComponent<N5EnemyForce>();
	}
	
	void OnDestroy() {
		LsEventListener.RemoveListener(this);
	}
	
	public void StartSpell(int tileX) {
		attackTileX = tileX;
		StartSpell();
	}
	
	IEnumerator READY_STATE() {
		SetNextState(State.ACTIVE);
		NextState();
		yield return null;
	}
	
	IEnumerator ACTIVE_STATE() {
		onActive = true;
		int tileX = attackTileX;
		
		Vector3 tilePositionOffset = new Vector3(0.0f, 0.5f, 0.0f);
		
		listFireball.Clear();
		
		LsEventListener.Broadcast("EVENT_PLAY_SOUND_FX", SOUND_FX.SPELL_FIRE);

		// Ten effects, tileZ 9 down to 0, spaced 0.1 s apart, so the column fills in about one
		// second.
		for(int tileZ = 9 ; tileZ >= 0 ; --tileZ) {
			GameObject fireObject = LsObjectPool.Static.Take("CFXM_Spell_Fire");
			// Tiles are 4 units wide, centred at +2; for tileX 2 and tileZ 3 this gives (10, 0,
			// -10) from leftTop.
			Vector3 positionFromTile = new Vector3(tileX * 4.0f + 2.0f, 0.0f, - tileZ * 4.0f + 2.0f);
			fireObject.transform.position = enemyForce.leftTop.position + positionFromTile + tilePositionOffset;
			fireObject.SetActive(true);
			
			listFireball.Add(fireObject);
			
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(delayDamage);
		
		// The damage scan covers tileZ 8 down to 0.
		for(int tileZ = 8 ; tileZ >= 0 ; --tileZ) {
			N5UnitEnemyBase aMonster = enemyForce.GetMonster(tileX, tileZ);
			if(aMonster && !listMonsterTemp.Contains(aMonster)) {
				listMonsterTemp.Add(aMonster);
			}
		}
		
		foreach(N5UnitEnemyBase aMonster in listMonsterTemp) {
			aMonster.Damage(N5Config.Static.spellDamage_Fireball, N5UnitEnemyBase.DamagedBy.FIREBALL);
			yield return new WaitForSeconds(0.1f);
		}
		
		listMonsterTemp.Clear();
		
		float timeAccum = 0.0f;
		while(m_State == State.ACTIVE) {
			if(timeAccum > duration) {
				SetNextState(State.END);
				break;
			}
			timeAccum += Time.deltaTime;
			yield return null;
		}
		
		// Effects stay visible until the duration wait ends or the state leaves ACTIVE.
		foreach(GameObject aFireBall in listFireball) {
			LsObjectPool.Static.Return(aFireBall);
		}
		
		NextState();
	}
	
	IEnumerator END_STATE() {
		Goto(N5Spell.State.DEACTIVE);
		yield return null;
	}
}

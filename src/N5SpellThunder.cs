/*
 * Damages every enemy at once after a staged effect. Three thunder effects play 0.25 s apart with
 * the sound on the third, a ground effect follows after 0.35 × delayDamage, and damage lands 0.5 ×
 * delayDamage later. The state then waits out duration before moving to END.
 */
using UnityEngine;
using System.Collections;

public class N5SpellThunder : N5Spell {

	private N5EnemyForce enemyForce;

	public float delayDamage = 1.0f;

	void Awake() {
		enemyForce = GetComponent<N5EnemyForce>();
	}
	
	IEnumerator READY_STATE() {
		Goto(N5Spell.State.ACTIVE);
		yield return null;
	}
	
	IEnumerator ACTIVE_STATE() {
		onActive = true;
		
		enemyForce.PlayFxAll(N5FxControl.Type.THUNDER);
		yield return new WaitForSeconds(0.25f);

		enemyForce.PlayFxAll(N5FxControl.Type.THUNDER);
		yield return new WaitForSeconds(0.25f);

		enemyForce.PlayFxAll(N5FxControl.Type.THUNDER);
		LsEventListener.Broadcast("EVENT_PLAY_SOUND_FX", SOUND_FX.SPELL_THUNDER);
		yield return new WaitForSeconds(delayDamage * 0.35f);

		Vector3 electricSpawnPosition = enemyForce.leftTop.position + new Vector3(12.0f, 1.0f, -18.0f);
		N5FxControl.PlayOnce("CFX_ElectricGround", electricSpawnPosition, 2.0f);

		yield return new WaitForSeconds(delayDamage * 0.5f);

		// The +0.01 pushes exact halves upward, since RoundToInt rounds halves to even. With a
		// percent of 50 and a level value of 5, 2.5 becomes 2.51 and rounds to 3.
		int thunderDamage = Mathf.RoundToInt((N5Config.Static.spellDamagePercent_Thunder / 100.0f * enemyForce.GetLevelCurrent()) + 0.01f);
		// A percent of 10 and a level value of 3 gives 0.31, which rounds to 0 and is raised to 1.
		thunderDamage = thunderDamage < 1 ? 1 : thunderDamage;
		enemyForce.DamageAll(thunderDamage, N5UnitEnemyBase.DamagedBy.THUNDER);

		float timeAccum = 0.0f;
		while(m_State == State.ACTIVE) {
			if(timeAccum > duration) {
				SetNextState(State.END);
				break;
			} 
			timeAccum += Time.deltaTime;
			yield return null;
		}
		NextState();
	}
	
	IEnumerator END_STATE() {
		Goto(N5Spell.State.DEACTIVE);
		yield return null;
	}
}

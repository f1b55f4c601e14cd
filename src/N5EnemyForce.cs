using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The monsters of the field: spawns the wave of each stage on the top rows, waits for the shot in
/// ATTACK, advances every monster one row when the knights have landed, and starts the next stage
/// when none is left.
/// </summary>
public class N5EnemyForce : LsState<N5EnemyForce.State> {

	//-------------------------------
	public enum State
	{
		READY,
		/* no run, or the run is over */
		ATTACK,
		/* waiting for the player's shot */
		MOVE,
		/* monsters advance one row */
		CLEAR,
		/* no monster left, next stage */
		END,
	}
	//-------------------------------
	const int TILE_COUNT_X = 6;
	const int TILE_Z_RAMPART = 9;
	const int SPAWN_ROWS = 3;
	const float MOVE_TIME = 0.3f;
	// health per level
	const int HP_NORMAL = 1;
	const int HP_LEADER = 3;
	const int HP_BOSS = 10;

	static readonly string[] arrayPrefabNormal = { "MOB_01B", "MOB_01G", "MOB_01V", "MOB_01Y" };
	const string PREFAB_LEADER = "MOB_02";
	const string PREFAB_BOSS = "MOB_BOSS";

	//-------------------------------
	public Transform			leftTop;

	List<N5UnitEnemyBase>		listMonster = new List<N5UnitEnemyBase>();
	int							stage = 1;
	bool						allClear = false;

	//-------------------------------
	void Awake()
	{
		LsEventListener.AddListener("EVENT_UNIT_ARRIVE_DONE", this);
		LsEventListener.AddListener("EVENT_REMOVE_ENEMY", this);
		LsEventListener.AddListener("EVENT_ALL_CLEAR", this);
	}

	//-------------------------------
	void OnDestroy()
	{
		LsEventListener.RemoveListener(this);
	}

	//-------------------------------
	public void Reset()
	{
		StopAllCoroutines();
		foreach(N5UnitEnemyBase aMob in listMonster)
		{
			LsObjectPool.Static.Return(aMob.gameObject);
		}
		listMonster.Clear();
		SetNextState(State.READY);
	}

	//-------------------------------
	public void StartGame()
	{
		StopAllCoroutines();
		stage = N5SceneManager.Static.startStage;
		SpawnWave();
		Goto(State.ATTACK);
	}

	//-------------------------------
	public bool IsUserControlState()
	{
		return m_State == State.ATTACK;
	}

	public bool IsThereAnyMonster()
	{
		return listMonster.Count > 0;
	}

	public int GetLevelCurrent()
	{
		return stage;
	}

	//-------------------------------
	public N5UnitEnemyBase GetMonster(int tileX, int tileZ)
	{
		foreach(N5UnitEnemyBase aMob in listMonster)
		{
			if(tileX >= aMob.tileX && tileX < aMob.tileX + aMob.sizeOfTileX
				&& tileZ >= aMob.tileZ && tileZ < aMob.tileZ + aMob.sizeOfTileY)
			{
				return aMob;
			}
		}
		return null;
	}

	//-------------------------------
	public void PlayFxAll(N5FxControl.Type inType)
	{
		foreach(N5UnitEnemyBase aMob in listMonster)
		{
			aMob.PlayFx(inType);
		}
	}

	//-------------------------------
	public void DamageAll(int inDamage, N5UnitEnemyBase.DamagedBy inBy)
	{
		// A copy, because a killed monster leaves the list.
		foreach(N5UnitEnemyBase aMob in new List<N5UnitEnemyBase>(listMonster))
		{
			aMob.Damage(inDamage, inBy);
		}
	}

	//-------------------------------
	Vector3 GetTilePosition(N5UnitEnemyBase inMob)
	{
		// The centre of the tiles it covers: a 1x1 at (x, z) sits at (x*4+2, 0, -z*4+2).
		return leftTop.position + new Vector3(inMob.tileX * 4f + 2f * inMob.sizeOfTileX, 0f, - inMob.tileZ * 4f + 4f - 2f * inMob.sizeOfTileY);
	}

	//-------------------------------
	void SpawnWave()
	{
		allClear = false;
		N5Data.StageData stageData = N5Data.Static.GetStageData(stage);
		if(stageData.leader > 0)
		{
			LsEventListener.Broadcast("EVENT_UI_MSG_CENTER", N5GameMaster.MSG_CENTER.ALERT_ENEMY);
		}
		if(stageData.boss > 0)
		{
			LsEventListener.Broadcast("EVENT_UI_MSG_CENTER", N5GameMaster.MSG_CENTER.ALERT_BOSS);
		}
		// The largest first, so the boss still finds a free 2x2 block.
		for(int aIndex = 0; aIndex < stageData.boss; aIndex++)
		{
			Spawn(PREFAB_BOSS, HP_BOSS * stage);
		}
		for(int aIndex = 0; aIndex < stageData.leader; aIndex++)
		{
			Spawn(PREFAB_LEADER, HP_LEADER * stage);
		}
		for(int aIndex = 0; aIndex < stageData.normal; aIndex++)
		{
			Spawn(arrayPrefabNormal[Random.Range(0, arrayPrefabNormal.Length)], HP_NORMAL * stage);
		}
	}

	//-------------------------------
	void Spawn(string inPrefab, int inHealth)
	{
		GameObject aObject = LsObjectPool.Static.Take(inPrefab);
		N5UnitEnemyBase aMob = aObject.GetComponent<N5UnitEnemyBase>();
		// free tiles of the top rows, as z * TILE_COUNT_X + x of the top left tile
		List<int> listFree = new List<int>();
		for(int tileZ = 0; tileZ <= SPAWN_ROWS - aMob.sizeOfTileY; tileZ++)
		{
			for(int tileX = 0; tileX <= TILE_COUNT_X - aMob.sizeOfTileX; tileX++)
			{
				if(IsFree(tileX, tileZ, aMob.sizeOfTileX, aMob.sizeOfTileY))
				{
					listFree.Add(tileZ * TILE_COUNT_X + tileX);
				}
			}
		}
		if(listFree.Count == 0)
		{
			LsObjectPool.Static.Return(aObject);
			return;
		}
		int aTile = listFree[Random.Range(0, listFree.Count)];
		aMob.tileX = aTile % TILE_COUNT_X;
		aMob.tileZ = aTile / TILE_COUNT_X;
		aObject.transform.position = GetTilePosition(aMob);
		aObject.SetActive(true);
		// After the activation: OnEnable restores the health from its backup.
		aMob.SetLevel(stage);
		aMob.InitHealth(inHealth);
		aMob.SetHealth(inHealth);
		listMonster.Add(aMob);
	}

	//-------------------------------
	bool IsFree(int tileX, int tileZ, int sizeX, int sizeZ)
	{
		for(int aZ = tileZ; aZ < tileZ + sizeZ; aZ++)
		{
			for(int aX = tileX; aX < tileX + sizeX; aX++)
			{
				if(GetMonster(aX, aZ) != null)
				{
					return false;
				}
			}
		}
		return true;
	}

	//=============================================
	//	EVENT
	//=============================================
	void EVENT_UNIT_ARRIVE_DONE()
	{
		// Only the landing that ends a shot counts; the state loop takes it on the next frame.
		if(m_State != State.ATTACK)
		{
			return;
		}
		SetNextState(IsThereAnyMonster() ? State.MOVE : State.CLEAR);
	}

	//-------------------------------
	void EVENT_REMOVE_ENEMY(N5UnitEnemyBase inMob)
	{
		listMonster.Remove(inMob);
		LsObjectPool.Static.Return(inMob.gameObject);
	}

	//-------------------------------
	void EVENT_ALL_CLEAR()
	{
		allClear = true;
	}

	//=============================================
	//	FSM
	//=============================================
	IEnumerator ATTACK_STATE()
	{
		LsEventListener.Broadcast("EVENT_ENEMY_READY_DONE");
		while(m_State == State.ATTACK)
		{
			yield return null;
		}
		NextState();
	}

	//-------------------------------
	IEnumerator MOVE_STATE()
	{
		foreach(N5UnitEnemyBase aMob in listMonster)
		{
			aMob.tileZ++;
		}
		bool onMove = true;
		while(onMove)
		{
			yield return null;
			onMove = false;
			foreach(N5UnitEnemyBase aMob in listMonster)
			{
				Vector3 target = GetTilePosition(aMob);
				aMob.transform.position = Vector3.MoveTowards(aMob.transform.position, target, 4f / MOVE_TIME * Time.deltaTime);
				onMove = onMove || aMob.transform.position != target;
			}
		}
		bool reachRampart = false;
		foreach(N5UnitEnemyBase aMob in listMonster)
		{
			if(aMob.tileZ + aMob.sizeOfTileY - 1 >= TILE_Z_RAMPART)
			{
				reachRampart = true;
			}
		}
		if(reachRampart)
		{
			// The run is over: no shot is awaited until the next Reset and StartGame.
			SetNextState(State.READY);
			LsEventListener.Broadcast("EVENT_END_OF_GAME");
		}
		else
		{
			Goto(State.ATTACK);
		}
	}

	//-------------------------------
	IEnumerator CLEAR_STATE()
	{
		// The all-clear bonus is paid from this stage's gold, before EVENT_NEXT_STAGE restarts it.
		while(allClear == false)
		{
			yield return null;
		}
		stage++;
		LsEventListener.Broadcast("EVENT_NEXT_STAGE", stage);
		SpawnWave();
		Goto(State.ATTACK);
	}
}

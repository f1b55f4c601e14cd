using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// String table, stage table and the downloaded promotion config. Tables are tab separated text
/// in Resources; lines starting with '#' are comments.
/// </summary>
public class N5Data : MonoBehaviour {

	public static N5Data Static = null;

	public class StageData {
		public int normal;
		public int leader;
		public int boss;
	}

	public SystemLanguage languageSelected = SystemLanguage.English;

	// id -> { id, English, Korean }
	private Dictionary<int, string[]> dicString = new Dictionary<int, string[]>();
	private List<StageData> listStage = new List<StageData>();
	private N5DataConfig dataConfig;

	void Awake() {
		Static = this;

		// A saved choice wins; without one the system language decides. Only Korean is not English.
		SystemLanguage language = (SystemLanguage)PlayerPrefs.GetInt("LANGUAGE", (int)Application.systemLanguage);
		languageSelected = (language == SystemLanguage.Korean) ? SystemLanguage.Korean : SystemLanguage.English;

		foreach(string[] row in ReadTable("StringTable")) {
			dicString[int.Parse(row[0])] = row;
		}
		// Rows are in stage order: stage, normal, leader, boss.
		foreach(string[] row in ReadTable("StageTable")) {
			StageData data = new StageData();
			data.normal = int.Parse(row[1]);
			data.leader = int.Parse(row[2]);
			data.boss = int.Parse(row[3]);
			listStage.Add(data);
		}
	}

	void OnDestroy() {
		Static = null;
	}

	IEnumerator Start() {
		WWW wwwConfig = new WWW(N5Config.Static.urlConfig);
		yield return wwwConfig;
		if(string.IsNullOrEmpty(wwwConfig.error) == false) {
			yield break;
		}
		dataConfig = JsonUtility.FromJson<N5DataConfig>(wwwConfig.text);

		WWW wwwBanner = new WWW(new System.Uri(new System.Uri(N5Config.Static.urlConfig), dataConfig.bannerURL).AbsoluteUri);
		yield return wwwBanner;
		if(string.IsNullOrEmpty(wwwBanner.error) == false) {
			yield break;
		}
		LsEventListener.Broadcast("EVENT_DOWNLOAD_CONFIG_DONE", dataConfig, wwwBanner.texture);
	}

	List<string[]> ReadTable(string inName) {
		List<string[]> listRow = new List<string[]>();
		TextAsset textAsset = Resources.Load<TextAsset>(inName);
		foreach(string line in textAsset.text.Split('\n')) {
			string trimmed = line.Trim();
			if(trimmed.Length > 0 && trimmed[0] != '#') {
				listRow.Add(trimmed.Split('\t'));
			}
		}
		return listRow;
	}

	public string GetString(int id) {
		return dicString[id][languageSelected == SystemLanguage.Korean ? 2 : 1];
	}

	public N5DataConfig GetConfig() {
		return dataConfig;
	}

	/// <summary>
	/// Stages past the last row repeat the last row.
	/// </summary>
	public StageData GetStageData(int inStage) {
		return listStage[Mathf.Min(inStage, listStage.Count) - 1];
	}

	/// <summary>
	/// Gold a run starting at inStage begins with: the kill points of every monster of the stages
	/// before it, each monster at the level of its stage.
	/// </summary>
	public long CalculateGold(int inStage) {
		long gold = 0;
		for(int stage = 1 ; stage < inStage ; ++stage) {
			StageData data = GetStageData(stage);
			gold += data.normal * N5Inven.Static.GetKillPoint(stage, N5UnitEnemyBase.Type.NORMAL, stage);
			gold += data.leader * N5Inven.Static.GetKillPoint(stage, N5UnitEnemyBase.Type.LEADER, stage);
			gold += data.boss * N5Inven.Static.GetKillPoint(stage, N5UnitEnemyBase.Type.BOSS, stage);
		}
		return gold;
	}
}

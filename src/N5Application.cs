using UnityEngine;

/// <summary>
/// Lives on the root of the global object, kept across scenes, and owns the save data.
/// </summary>
public class N5Application : MonoBehaviour {

	public static N5Application Static = null;

	public GameSaveData saveData = new GameSaveData();

	void Awake() {
		Static = this;
		DontDestroyOnLoad(gameObject);
		LoadGame(null);
	}

	void OnDestroy() {
		Static = null;
	}

	public void LoadGame(System.Action callback) {
		// Missing fields keep the defaults of GameSaveData, so "{}" gives a fresh save.
		saveData = JsonUtility.FromJson<GameSaveData>(PlayerPrefs.GetString("SAVE_DATA", "{}"));
		if(callback != null) {
			callback();
		}
	}

	public void SaveGame() {
		PlayerPrefs.SetString("SAVE_DATA", JsonUtility.ToJson(saveData));
		PlayerPrefs.Save();
	}

	public bool IsDoneTip() {
		return saveData.doneTip == 1;
	}

	public void DoneTip() {
		saveData.doneTip = 1;
		SaveGame();
	}
}

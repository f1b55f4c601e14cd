using UnityEngine;

/// <summary>
/// Balance and presentation settings. It sits first on the global object so every other
/// component can read it from its own Awake.
/// </summary>
public class N5Config : MonoBehaviour {

	public static N5Config Static = null;

	// stage
	public int startStage = 1;
	public int stageIntervalPlayWithAd = 10;
	public int stageMaxJump = 51;

	// knight
	public float unitRadius = 0.75f;
	public float maxGuideAngle = 70f;
	public int maxLevelup = 10;
	public float unitBasePriceBuy = 10f;
	public float unitPriceUpgrade = 20f;
	public float speedIncreaseTime = 15f;
	public float speedIncreaseRatio = 1.5f;

	// gold
	public float baseKillPoint = 10f;
	public float allClearRewardForGoldSum = 0.5f;
	public float watchAdRewardBase = 5f;

	// spell
	public float spellCost_Thunder = 5f;
	public float spellDamagePercent_Thunder = 50f;
	public float spellCost_FireBall = 10f;
	public int spellDamage_Fireball = 10;

	// review prompt, every this many runs
	public int gotoReviewPlayTime = 5;

	// camera: idle and game angle and zoom, angle speed in degrees a second
	public float startCameraIdleAngle = 10f;
	public float startCameraGameAngle = 40f;
	public float startCameraIdleZoom = 20f;
	public float startCameraGameZoom = 30f;
	public float startCameraAngleSpeed = 30f;

	// UI slide: top and bottom group positions in idle and in game
	public float startUIIdlePositionTop = 300f;
	public float startUIIdlePositionBottom = -300f;
	public float startUIGamePositionTop = 0f;
	public float startUIGamePositionBottom = 0f;
	public float startUITransitionTime = 0.5f;

	// promotion config; empty means the file shipped in StreamingAssets
	public string urlConfig;

	void Awake() {
		Static = this;
		if(string.IsNullOrEmpty(urlConfig)) {
			urlConfig = "file://" + Application.streamingAssetsPath + "/config.json";
		}
	}

	void OnDestroy() {
		Static = null;
	}
}

/*
 * Runs one play scene as a state machine whose states each have a coroutine named with a _STATE
 * suffix: PREFARE, then GOTO_IDLE, then IDLE; on EVENT_START_GAME it goes to GOTO_READY, then
 * READY, then TIP or ON_GAME; on EVENT_END_OF_GAME it goes to END and then back to GOTO_IDLE. Game
 * events broadcast by name through LsEventListener arrive at handler methods with the same names.
 * These handlers move gold, stage and alerts into the HUD. Gold and unit data live in
 * N5Inven.Static, and the stage number is kept in a CSecureVar. Button enablement is not set
 * directly by the handlers: they raise needUpdateSkillButton, and CoroutineCheckSkillButton polls
 * that flag. Center messages are serialized through the onMessage flag and the listAlerts queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using PelvovelGuard;

//------------------------------------------
//------------------------------------------
public class N5GameMaster : LsState <N5GameMaster.State> {

	//-------------------------------
	public enum State
	{
		/// <summary>
		/// Each member has a coroutine named after it with a _STATE suffix; END is reached from
		/// EVENT_END_OF_GAME and always hands off to GOTO_IDLE after the result popup.
		/// </summary>
		PREFARE = 0,
		/* ready to start */
		IDLE,
		/* idle for enter */
		GOTO_READY,
		/* transition to ready */
		GOTO_IDLE,
		/* transition to idle */
		READY,
		/* ready to game */
		ON_GAME,
		/* gameplay */
		TIP,
		/* show tip */
		END,
	}
	/// <summary>
	/// Values are used as indexes into arrayImageMessage, so that array must hold the enemy alert
	/// at index 0 and the boss alert at index 1.
	/// </summary>
	public enum MSG_CENTER
	{
		/// <summary>
		/// Only this alert gets the blinking alpha ping-pong in CoroutineAlert.
		/// </summary>
		ALERT_ENEMY = 0,
		ALERT_BOSS,
		END,
	}
	//-------------------------------
	public bool					testFxMode = false;
	/// <summary>
	/// The pooled player is moved here in PREFARE and again every time IDLE is entered.
	/// </summary>
	public Transform			transformSpawnPlayer;
	/// <summary>
	/// Every flying score object is aimed at this position, so it should sit over the gold label.
	/// </summary>
	public Transform			transformGold;					// position gold sum
	/// <summary>
	/// Shown with its emitters fired in END; hidden again when a game starts or idle is requested.
	/// </summary>
	public GameObject			objectSmokeRoot;
	//-------------------------------
	[HideInInspector]
	public N5UnitPlayer			playerScript;
	[HideInInspector]
	public N5EnemyForce			enemyForce;
	/// <summary>
	/// Guards the NEW_RECORD effect so it plays at most once per run; Reset clears it.
	/// </summary>
	bool                        onGameNewRecord = false;
	/// <summary>
	/// Backing store for the currentStage property; all stage reads and writes go through that
	/// property.
	/// </summary>
	CSecureVar<int>			    secureCurrentStage = new CSecureVar<int>();
	
	/// <summary>
	/// Sum of kill points launched this stage, reset on each new stage; EVENT_ALL_CLEAR pays a
	/// fraction of it.
	/// </summary>
	int						    stageGoldSum;					
	/// <summary>
	/// Counts kills in the current stage; EVENT_NEXT_STAGE clears it.
	/// </summary>
	int						    stageMobKillCount;				
	/// <summary>
	/// Set when a boss kill arrives; cleared on the next stage.
	/// </summary>
	bool					    stageOccurBossKill;				
	N5SpellManager				spellManager;					
	OrbitCamera					orbitCamera;					
	/// <summary>
	/// Index into arrayTip of the tip TIP_STATE is showing or will show next.
	/// </summary>
	int							tipProgress = 0;				
	/// <summary>
	/// Ad reward fixed when the ad icon lands; 0 means not fixed yet, and CallbackAdsFinished then
	/// computes one for the current stage.
	/// </summary>
	int							adWatchRewardCurrent;			
	/// <summary>
	/// Pending center alerts, kept free of duplicates; CoroutineCheckAlert consumes them from the
	/// front.
	/// </summary>
	List <MSG_CENTER>			listAlerts = new List<MSG_CENTER>();
	/// <summary>
	/// Pooled tile markers placed by CoroutineFireballMark, returned to the pool when the mark
	/// ends.
	/// </summary>
	List <GameObject>			listFireballMarkTemp = new List<GameObject>();
	//-------------------------------
	public static N5GameMaster Static = null;


	//=============================================
	//	distance gesture
	//=============================================
	bool						onPressed;
	bool						onClicked;
	/// <summary>
	/// True from a StartAim that returned true until the finger is released.
	/// </summary>
	bool						aimStarted;
	/// <summary>
	/// Seconds the finger has stayed almost still while aiming; above 1 the aim is locked.
	/// </summary>
	float						lockAccum;
	/// <summary>
	/// Screen positions in pixels from Touch.position; direction and delta are computed from them.
	/// </summary>
	Vector3						clickPosition;
	Vector3						movePosition;
	Vector3						movePositionPrev;
	Vector3						releasePosition;
	Vector3						positionDelta;


	//=============================================
	// media
	//=============================================
	public Text					textVersion;
	public Text					textGold;
	public Text					textLevel;
	public Text					textAttack;
	public Text					textHave;
	public Image				imageGoldBG;
	public Image				imagePowerBG;
	public Text					textBuyPrice;					// cost of buy button
	public Text					textUpgradePrice;				// cost of upgrade button
	public Text					textStage;						// current stage
	public Text					textBest;						// best stage
	public Image				imageReady;						// for invisible
	public Image				imageGameStart;
	public Image				imageGameOver;
	/// <summary>
	/// Indexed by MSG_CENTER values; element 0 also supplies the base scale for every center
	/// message pop.
	/// </summary>
	public Image[] 				arrayImageMessage;				// for invisible
	public Image				imageMsgGood;
	public Image				imageMsgNice;
	public Button				buttonPause;
	public Button				buttonBuy;
	public Button				buttonUpgrade;
	public Button				buttonAd;
	public Animator				fxBuyUnit;						// effect fx
	public Animator				fxUpgradeUnit;					// effect fx
	public Image				imageAdWatchRewardBG;			// effect for ad watch reward
	public Text					textAdWatchReward;				// for activate 
	public Button				buttonSkill1;
	public Text					textSkill1;
	public GameObject			startRoot;						// root of start
	public GameObject			gameRoot;						// root of game
	public GameObject			pauseRoot;						// root of pause
	public GameObject			resultRoot;						// root of result
	public GameObject			reviewRoot;
	public GameObject			promotionRoot;					// for promotion scene
	public RawImage				imagePromotion;					// image of raw
	public RawImage				imagePromotionKor;				// image of raw for kor

	/// <summary>
	/// Moved between the config's idle and game y positions by the transition states.
	/// </summary>
	public GameObject			topRoot;						// group of top UIs
	public GameObject			bottomRoot;						// group of bottom UIs
	public GameObject			prefabCanvasPlay;				// prefab of game play

	public GameObject			canvasThunder;					// spell panel
	public Button				buttonThunderByGold;			// for gold use
	public Button				buttonThunderByAd;				// for ad watch
	public Text					textThunderByAd;

	/// <summary>
	/// Parent for pooled flying objects such as score numbers, ad icons and digits.
	/// </summary>
	public Transform			scoreRoot;
	/// <summary>
	/// Its position is where ad-reward gold starts its flight.
	/// </summary>
	public RectTransform		canvasRoot;
	
	public GameObject			canvasSetting;
	public GameObject			canvasLanguage;
	public Button				buttonLogout;					// google user logout
	public Button				buttonLeaderboard;				// google leaderboard
	public Text					textSettingMusic;
	public GameObject			canvasTip;
	/// <summary>
	/// Shown one at a time by TIP_STATE; the fifth entry also enables the ad button.
	/// </summary>
	public GameObject[]			arrayTip;

    /// <summary>
    /// Base scales captured in Awake; PlayEffectTextScale resets to these, so a label caught
    /// mid-tween never keeps an enlarged size.
    /// </summary>
    private Vector3				originalLocalScaleGold;
	private Vector3				originalLocalScaleLevel;

	private Vector3				originalLocalScaleAttack;
	private Vector3				originalLocalScaleHave;
	private Vector3				originalLocalScaleBuyPrice;
	private Vector3				originalLocalScaleUpgradePrice;
	private Vector3				originalLocalScaleStage;
	/// <summary>
	/// Taken from the enemy alert image and reused as the pop scale for Good and Nice messages too.
	/// </summary>
	private Vector3				originalLocalScaleAlert;
	private Vector3				originalLocalScaleAdReward;

	//-------------------------------
	private bool				onMessage = false;
	private bool				onFireballMark = false;
	/// <summary>
	/// Dirty flag set after gold or state changes so CoroutineCheckSkillButton re-evaluates the
	/// buttons on its next frame.
	/// </summary>
	private bool				needUpdateSkillButton = false;
	/// <summary>
	/// Allows one thunder per stage: SpellThunder clears it and EVENT_NEXT_STAGE and Reset set it
	/// again.
	/// </summary>
	private bool				canPlayThunderStage;
	/// <summary>
	/// Set when the boss ad icon lands, cleared when an ad completes or the UI is reinitialized;
	/// gates re-enabling the ad button.
	/// </summary>
	private bool				haveAdWatch	= false;
	/// <summary>
	/// Incremented per completed ad and zeroed in InitUIControl.
	/// </summary>
	private int					watchAdCount = 0;

	//-------------------------------
	void Awake()
	{
		// Each name registered here has a handler method of the same name in this class.
		LsEventListener.AddListener("EVENT_KILL_ENEMY", this);
		LsEventListener.AddListener("EVENT_KILL_ENEMY_BOSS", this);
		LsEventListener.AddListener("EVENT_REFRESH_UI", this);
		LsEventListener.AddListener("EVENT_END_OF_GAME", this);
		LsEventListener.AddListener("EVENT_ADD_GOLD", this);
		LsEventListener.AddListener("EVENT_UI_MSG_CENTER", this);
		LsEventListener.AddListener("EVENT_NEXT_STAGE", this);
		LsEventListener.AddListener("EVENT_START_GAME", this);
		LsEventListener.AddListener("EVENT_GOTO_IDLE", this);
		LsEventListener.AddListener("EVENT_ALL_CLEAR", this);
		LsEventListener.AddListener("EVENT_UI_MSG_NICE", this);
		LsEventListener.AddListener("EVENT_UI_MSG_GOOD", this);
		LsEventListener.AddListener("EVENT_PLAYER_STATE", this);

		// The scales must be read before any tween touches these labels, since later reads could
		// catch an animated size.
		originalLocalScaleGold = textGold.transform.localScale;
		originalLocalScaleLevel = textLevel.transform.localScale;

		originalLocalScaleAttack = textAttack.transform.localScale;
		originalLocalScaleHave = textHave.transform.localScale;
		originalLocalScaleBuyPrice = textBuyPrice.transform.localScale;
		originalLocalScaleUpgradePrice = textUpgradePrice.transform.localScale;
		originalLocalScaleStage = textStage.transform.localScale;
		originalLocalScaleAlert = arrayImageMessage[(int)MSG_CENTER.ALERT_ENEMY].transform.localScale;
		originalLocalScaleAdReward = textAdWatchReward.transform.localScale;

        // Both components are expected on this same GameObject; UpdateTouch, Reset and the spell
        // checks use them without null checks.
        enemyForce = gameObject.GetComponent<N5EnemyForce>();
		spellManager = gameObject.GetComponent<N5SpellManager>();
		textVersion.text = "v1.2";
		// Static is set last; OnDestroy clears it.
		Static = this;
	}


	//-------------------------------
	void Start () {
		LsEventListener.Broadcast("EVENT_PLAY_SOUND_BGM", new object[]{
			SOUND_BGM.BGM_1
		});
		orbitCamera = Camera.main.GetComponent<OrbitCamera>();
		// Starts the camera at the idle angle, which is also where the GOTO_IDLE camera move ends.
		orbitCamera._y = N5Config.Static.startCameraIdleAngle;
		// The leaderboard button starts out matching the current login state; LoginCallback
		// updates it later.
		buttonLeaderboard.interactable = LsGPGS.Static.isLogined;
		LsGPGS.Static.Initialize();
		Signin();
        if (testFxMode == false)
        {
            // Runs PREFARE immediately, which continues into GOTO_IDLE; test mode skips this flow.
            StartGame();
        }
		// As a coroutine, Signin waits one second and then requests login only when not already
		// logged in.
		StartCoroutine("Signin");
		// The promotion panel opens on every scene start; closing it loads the banner, and
		// GOTO_IDLE shows the banner only when this panel is already closed.
		promotionRoot.SetActive(true);
		N5SceneManager.Static.RegisterClose(ON_CLICK_PROMOTION_CLOSE);
		imagePromotionKor.gameObject.SetActive(false);
		imagePromotion.gameObject.SetActive(false);
        // Only one promotion image is visible: the Korean one when Korean is selected, the other
        // for any other language.
        if (N5Data.Static.languageSelected == SystemLanguage.Korean)
        {
            imagePromotionKor.gameObject.SetActive(true);
        }
        else
        {
            imagePromotion.gameObject.SetActive(true);
        }
	}


	//-------------------------------
	void Update()
	{
	}

	//-------------------------------
	void OnDestroy()
	{
		// Stops the scene music that Start began.
		LsEventListener.Broadcast("EVENT_STOP_SOUND_BGM", new object[]{
			SOUND_BGM.BGM_1
		});
		// The launcher lives under the kept pool; it goes with this scene so a reloaded scene gets its own.
		Destroy(playerScript.gameObject);
		// Clearing Static lets other code detect that no game master exists.
		Static = null;
	}

	//-------------------------------
	IEnumerator Signin()
	{
		// The one-second delay runs before the login state is checked.
		yield return new WaitForSeconds(1f);
		if(LsGPGS.Static.isLogined == false)
		{
			Debug.Log("- request sign in...");
			LsGPGS.Static.Login(LoginCallback);
		}
	}

	public void LoginCallback(bool success)
	{
		// The leaderboard button follows the login result, so a failed login leaves it disabled.
		buttonLeaderboard.interactable = success;
	}

	//-------------------------------
    void Reset()
	{
		// Per-run reset shared by GOTO_IDLE and GOTO_READY; InitUIControl sets currentStage before
		// the refresh broadcast, so the refreshed prices use the start stage.
		onGameNewRecord = false;
		canPlayThunderStage = true;
		stageGoldSum = 0;
		tipProgress = 0;
		adWatchRewardCurrent = 0;
		// inven player
		N5Inven.Static.Reset();
		// alert mesasge
		listAlerts.Clear();
		playerScript.Reset();
		enemyForce.Reset();
		InitUIControl();
		LsEventListener.Broadcast("EVENT_REFRESH_UI");
	}


	//-------------------------------
	void ProcessGameResult()
	{
		// Reports the reached stage as the score and then updates save data; the record flag is
		// computed before maxStage is overwritten.
		if(LsGPGS.Static)
		{
			LsGPGS.Static.ReportScore(currentStage);
		}
		if(N5Application.Static)
		{
			GameSaveData saveData = N5Application.Static.saveData;
			// For example, a stage-12 game over with a saved best of 10 gives true; the popup gets
			// (true, 12, 10) and maxStage becomes 12.
			bool occurNewRecord = currentStage > saveData.maxStage;
			resultRoot.SetActive(true);
			// best result
			N5UIPopupResult resultScript = resultRoot.GetComponent<N5UIPopupResult>();
			if(resultScript)
			{
				resultScript.SetResult(occurNewRecord, currentStage, saveData.maxStage);
			}
			if(occurNewRecord)
			{
				LsEventListener.Broadcast("EVENT_FXGUI_PLAY", new object[]{
					N5SkeletonAnimator.EVENT.NEW_RECORD_RESULT
				});
				saveData.maxStage = currentStage;
			}
			// The best level is kept separately and only raised, never lowered.
			if(N5Inven.Static.myLevel > saveData.maxLevel)
			{
				saveData.maxLevel = N5Inven.Static.myLevel;
			}
			// playTime counts entries into ON_GAME; with gotoReviewPlayTime 5, prevReviewPopup 3
			// and playTime 9, the gap of 6 exceeds 5, so the prompt shows and prevReviewPopup
			// becomes 9.
			if(saveData.doneReview == 0 && saveData.playTime - saveData.prevReviewPopup > N5Config.Static.gotoReviewPlayTime)
			{
				StartCoroutine("CoroutineReview");
				saveData.prevReviewPopup = saveData.playTime;
			}
			// Saves once after all result fields have been updated.
			N5Application.Static.SaveGame();
		}
	}

	//-------------------------------
	IEnumerator CoroutineReview()
	{
		// The review popup appears half a second after the result and registers its close handler.
		yield return new WaitForSeconds(0.5f);
		reviewRoot.SetActive(true);
		N5SceneManager.Static.RegisterClose(ON_CLICK_REVIEW_NEXTTIME);
	}


	//-------------------------------
	void EVENT_KILL_ENEMY(N5UnitEnemyBase inMob)
	{
		// FLOW : score and gold
		FlyGold(inMob, false, true);
		// Counts the kill after the score flight is launched.
		stageMobKillCount++;
	}
	

	//-------------------------------
	void EVENT_KILL_ENEMY_BOSS(N5UnitEnemyBase inMob, float inDelay)
	{
		// Counters update at once; the gold flights wait for inDelay inside the coroutine.
		StartCoroutine(CoroutineKillBoss(inMob, inDelay));
		stageMobKillCount++;
		stageOccurBossKill = true;
	}
	//-------------------------------
	IEnumerator CoroutineKillBoss(N5UnitEnemyBase inMob, float inDelay)
	{
		// Nine big gold flights go out 0.1 s apart, and only the ninth passes needGoldPlus as
		// true. Each call adds a full kill point to stageGoldSum, so a boss adds nine times its
		// kill point there.
		yield return new WaitForSeconds(inDelay);

		FlyGold(inMob, true, false);
		yield return new WaitForSeconds(0.1f);
		FlyGold(inMob, true, false);
		yield return new WaitForSeconds(0.1f);
		FlyGold(inMob, true, false);
		yield return new WaitForSeconds(0.1f);

		FlyGold(inMob, true, false);
		yield return new WaitForSeconds(0.1f);
		FlyGold(inMob, true, false);
		yield return new WaitForSeconds(0.1f);
		FlyGold(inMob, true, false);
		yield return new WaitForSeconds(0.1f);

		FlyGold(inMob, true, false);
		yield return new WaitForSeconds(0.1f);
		FlyGold(inMob, true, false);
		yield return new WaitForSeconds(0.1f);
		FlyGold(inMob, true, true);
		yield return new WaitForSeconds(0.1f);

		// The ad icon starts from the boss's projected screen position, read after all the
		// flights.
		Vector3 fromMobPosition = LsUtil.CameraRayIntersectFromWorld(Camera.main, gameRoot.transform, inMob.transform.position);
		FlytoAdWatch(fromMobPosition);
	}


	//-------------------------------
	void FlyGold(N5UnitEnemyBase inMob, bool isBig, bool needGoldPlus)
	{
		// The kill point depends on mob level, mob type and current stage; it is added to
		// stageGoldSum at launch even when needGoldPlus is false.
		int killPoint = N5Inven.Static.GetKillPoint(inMob.GetLevel(), inMob.typeMob, currentStage);
		GameObject flyobject = LsObjectPool.Static.Take("SCORE_N");
		flyobject.SetActive(true);
		// With worldPositionStays false, the pooled object keeps its local layout under scoreRoot;
		// its world position is set right after.
		flyobject.transform.SetParent(scoreRoot, false);
		N5UIScore uiScore = flyobject.GetComponent<N5UIScore>();
		// Projects the mob's world position through the main camera onto gameRoot's plane, giving
		// the start point on the UI.
		Vector3 fromMobPos = LsUtil.CameraRayIntersectFromWorld(Camera.main, gameRoot.transform, inMob.transform.position);
		flyobject.transform.position = fromMobPos;
		stageGoldSum += killPoint;
		uiScore.FlyTo(killPoint, fromMobPos, transformGold.position, isBig, needGoldPlus, 0.85f);
	}

	//-------------------------------
	void FlyGold(int inGold, Vector3 fromPosition, bool isBig, bool needGoldPlus)
	{
		// This overload starts from an arbitrary world position and leaves stageGoldSum untouched;
		// the ad reward uses it.
		GameObject flyobject = LsObjectPool.Static.Take("SCORE_N");
		flyobject.SetActive(true);
		flyobject.transform.SetParent(scoreRoot, false);
		N5UIScore uiScore = flyobject.GetComponent<N5UIScore>();
		Vector3 fromMobPos = LsUtil.CameraRayIntersectFromWorld(Camera.main, gameRoot.transform, fromPosition);
		flyobject.transform.position = fromMobPos;
		uiScore.FlyTo(inGold, fromMobPos, transformGold.position, isBig, needGoldPlus, 0.85f);
	}
	

	//-------------------------------
	void FlytoAdWatch(Vector3 inFrom)
	{
		GameObject flyobject = LsObjectPool.Static.Take("AD_WATCH");
		flyobject.SetActive(true);
		flyobject.transform.SetParent(scoreRoot, false);
		N5UIFlyto uiFlyto = flyobject.GetComponent<N5UIFlyto>();

		// CallbackFlytoAdWatch runs when the icon arrives at the ad button.
		uiFlyto.Fly(buttonAd.transform.position, inFrom, 0.75f, 2f, CallbackFlytoAdWatch);
	}
	//-------------------------------
	void CallbackFlytoAdWatch()
	{
		// Marks the ad as earned and fixes the reward for the stage the icon landed in, then pops
		// the reward label.
		haveAdWatch = true;
		adWatchRewardCurrent = N5Inven.Static.GetWatchAdReward(currentStage);
		SetGoldWithScaling(adWatchRewardCurrent, textAdWatchReward);
		PlayEffectTextScale(originalLocalScaleAdReward, textAdWatchReward, 1.35f);
	}

	//-------------------------------
	void SetGoldWithScaling(long gold, Text textTarget)
	{
		// Integer divisions pick the largest unit with a quotient of at least 1, and float
		// division gives one decimal. Examples: 999 gives "999", 1500 gives "1.5K", and 2,345,678
		// gives "2.3M".
		long thousand = gold / 1000;
		long million = gold / 1000000;
		long billion = gold / 1000000000;
		// The literal is a long, so this is integer division and stays 0 below one trillion.
		long trillion = gold / 1000000000000;
		if(trillion > 0)
		{
			float value = gold / 1000000000000f;
			textTarget.text = string.Format("{0:F1}T", value);
		}
		else if(billion > 0)
		{
			float value = gold / 1000000000f;
			textTarget.text = string.Format("{0:F1}B", value);
		}
		else if(million > 0)
		{
			float value = gold / 1000000f;
			textTarget.text = string.Format("{0:F1}M", value);
		}
		else if(thousand > 0)
		{
			float value = gold / 1000f;
			textTarget.text = string.Format("{0:F1}K", value);
		}
		else
		{
			// Zero and negative values produce non-positive quotients and fall through to a plain
			// number.
			textTarget.text = gold.ToString();
		}
	}

	//-------------------------------
	public void EVENT_ADD_GOLD(int addGold, bool isBig, bool needGoldPlus)
	{
		bool enableBuy = N5Inven.Static.gold >= N5Inven.Static.GetBuyPrice(currentStage);
		bool enableUpgrade = N5Inven.Static.gold >= N5Inven.Static.GetUpgradePrice(currentStage);
		bool enableThunder = N5Inven.Static.gold >= N5Inven.Static.GetSpellCostThunder(currentStage);
		// When needGoldPlus is false, the gold total is unchanged and only the label, effects and
		// sound run.
		if(needGoldPlus)
		{
			N5Inven.Static.gold += addGold;
		}
		// set value
		SetGoldWithScaling(N5Inven.Static.gold, textGold);
		// EFFECT
		PlayEffectTextScale(originalLocalScaleGold, textGold, 2.5f);
		// Any gold change may flip buy, upgrade or thunder availability, so the button poller is
		// told to re-check.
		needUpdateSkillButton = true;
		{
			LsEventListener.Broadcast("EVENT_FXGUI_PLAY", new object[]{
				N5SkeletonAnimator.EVENT.GAIN_GOLD
			});
		}
		LsEventListener.Broadcast("EVENT_PLAY_SOUND_FX", new object[] {
			SOUND_FX.COIN_GET
		});
		// The "+N" popup appears only when gold was actually added; the sign is inserted after
		// unit formatting, so 1500 shows as "+1.5K".
		if(needGoldPlus)
		{
			// get object
			GameObject sumEffect = LsObjectPool.Static.Take("ADD_GOLD");
			sumEffect.SetActive(true);
			sumEffect.transform.SetParent(textGold.transform, false);
			N5UIAddGold effectScript = sumEffect.GetComponent<N5UIAddGold>();
			SetGoldWithScaling(addGold, effectScript.textDigit);
			effectScript.textDigit.text = effectScript.textDigit.text.Insert(0, "+");
			effectScript.StartEffect(isBig);}
	}

	//-------------------------------
	void EVENT_REFRESH_UI()
	{
		// Rebuilds every HUD number from the inventory, so it can be broadcast after any change
		// without extra state.
		textAttack.text = N5Inven.Static.GetAttackPower().ToString();
		textHave.text = N5Inven.Static.GetUnitList().Count.ToString();
		// Levels at or above maxLevelup show "MAX" instead of a number.
		if (N5Inven.Static.myLevel >= N5Config.Static.maxLevelup)
		{
			textLevel.text = "MAX";
		}
        else
        {
            textLevel.text = N5Inven.Static.myLevel.ToString();
        }
		SetGoldWithScaling(N5Inven.Static.gold, textGold);
		// Prices depend on currentStage, so a refresh after a stage change shows the new prices.
		int upgradePrice = N5Inven.Static.GetUpgradePrice(currentStage);
		SetGoldWithScaling(upgradePrice, textUpgradePrice);
		int buyPrice = N5Inven.Static.GetBuyPrice(currentStage);
		SetGoldWithScaling(buyPrice, textBuyPrice);
	}

	//-------------------------------
	void EVENT_END_OF_GAME()
	{
		// Only requests END; the state machine switches when the ON_GAME loop sees the new state.
		SetNextState(State.END);
	}
	//-------------------------------
	void EVENT_UI_MSG_CENTER(MSG_CENTER inAlert)
	{
		// An alert already waiting is not queued twice; one already being shown can be queued
		// again.
		if(listAlerts.Contains(inAlert) == false)
		{
			listAlerts.Add(inAlert);
		}
	}
	//-------------------------------
	void EVENT_NEXT_STAGE(int inStage)
	{
		// Per-stage counters reset before the new stage number is stored.
		stageGoldSum = 0;
		stageMobKillCount = 0;
		stageOccurBossKill = false;
		currentStage = inStage;

		textStage.text = currentStage.ToString();
		// Re-arms the once-per-stage thunder.
		canPlayThunderStage = true;
		// FLOW : ad watch button active
		if(buttonAd.interactable == false && LsAdHelper.Static.IsThereAds() && haveAdWatch)
		{
			// Re-enables an earned ad button at the start of a stage; EnableAdWatch still waits
			// for the player to be idle.
			EnableAdWatch(true);
		}

		// FLOW : text size effect
		int buyPrice = N5Inven.Static.GetBuyPrice(currentStage);
		SetGoldWithScaling(buyPrice, textBuyPrice);
		// The skill button label shows the thunder cost for the new stage.
		SetGoldWithScaling(N5Inven.Static.GetSpellCostThunder(currentStage), textSkill1);

		PlayEffectTextScale(originalLocalScaleStage, textStage, 1.35f);

		// Fires the record effect the first time a run passes the saved best; the save itself is
		// written in ProcessGameResult.
		if (currentStage > N5Application.Static.saveData.maxStage && onGameNewRecord == false)
		{
			onGameNewRecord = true;
			LsEventListener.Broadcast("EVENT_FXGUI_PLAY", new object[]{
				N5SkeletonAnimator.EVENT.NEW_RECORD
			});
		}
	}

	//-------------------------------
	void EVENT_START_GAME()
	{
		objectSmokeRoot.SetActive(false);
		// Both start and idle requests hide the game-over smoke first, so it never carries into
		// the next transition.
		SetNextState(State.GOTO_READY);
	}
	//-------------------------------
	void EVENT_GOTO_IDLE()
	{
		objectSmokeRoot.SetActive(false);
		SetNextState(State.GOTO_IDLE);
	}

	//-------------------------------
	void EVENT_ALL_CLEAR()
	{
		// For example, a stageGoldSum of 200 and allClearRewardForGoldSum 0.5 pay 100 gold, added
		// at once with the big effect.
		int allClearReward = Mathf.RoundToInt(stageGoldSum * N5Config.Static.allClearRewardForGoldSum);
		EVENT_ADD_GOLD(allClearReward, true, true);
	}

	void EVENT_UI_MSG_GOOD(Vector3 inPosition)
	{
		// Dropped, not queued, while another message or alert is showing.
		if(onMessage)
		{
			return;
		}
		imageMsgGood.transform.position = LsUtil.CameraRayIntersectFromWorld(Camera.main, gameRoot.transform, inPosition);
		StartCoroutine(CoroutineMsg(imageMsgGood, 0.75f));
	}

	void EVENT_UI_MSG_NICE(Vector3 inPosition)
	{
		if (onMessage)
		{
			return;
		}
		imageMsgNice.transform.position = LsUtil.CameraRayIntersectFromWorld(Camera.main, gameRoot.transform, inPosition);
		// Nice stays 0.5 s, shorter than Good's 0.75 s.
		StartCoroutine(CoroutineMsg(imageMsgNice, 0.5f));
	}
	//-------------------------------
    void EVENT_PLAYER_STATE(N5UnitPlayer.PLAYERSTATE inState)
	{
		// Returning to IDLE restores an earned ad button to full opacity when ads are available.
		// AIM dims and disables it but keeps haveAdWatch, so the next IDLE brings it back.
		if(inState == N5UnitPlayer.PLAYERSTATE.IDLE)
		{
			if(buttonAd.interactable == false && haveAdWatch && LsAdHelper.Static.IsThereAds())
			{
				buttonAd.interactable = true;
				TweenEnableButton(buttonAd.gameObject, true, 1.025f);
				// FLOW : reser image color
				textAdWatchReward.color = Color.white;
				imageAdWatchRewardBG.color = Color.white;
			}
		}
		if(inState == N5UnitPlayer.PLAYERSTATE.AIM)
		{
			EnableAdWatch(false);
		}
	}



	//-------------------------------
	public void StartGame()
	{
		// StopAllCoroutines ends the current state coroutine and the alert and button pollers
		// before PREFARE starts again.
		StopAllCoroutines();
		SetNextState(State.PREFARE);
		NextState();
	}

	//-------------------------------
	void UpdateTouch()
	{
		// No input is processed while any popup is open or a spell is running.
		bool enableAttack = false;
		if(N5UIPopup.IsThereAny())
		{
			return;
		}
		if(spellManager.OnSpell())
		{
			return;
		}

		// FLOW : 판정
		if(Input.touchCount == 1)
		{
			// Only single-finger touches update the positions; with zero or several touches the
			// previous values and positionDelta stay as they were.
			Touch touchInput = Input.touches[0];

			if(touchInput.phase == TouchPhase.Began)
			{
				onPressed = true;
				onClicked = true;
				// Begin sets both points to the touch, so direction starts at zero.
				movePosition = clickPosition = touchInput.position;
			}
			if(touchInput.phase == TouchPhase.Moved)
			{
				onPressed = true;
				movePosition = touchInput.position;
			}
			if(touchInput.phase == TouchPhase.Ended)
			{
				// Release marks this frame for the attack check at the end.
				onPressed = false;
				enableAttack = true;
				releasePosition = touchInput.position;
			}
			positionDelta = movePosition - movePositionPrev;
		}
		Vector3 direction = clickPosition - movePosition;

		// FLOW : process state
		if(enemyForce.GetState() == N5EnemyForce.State.ATTACK && onPressed && aimStarted == false && playerScript.IsHitGround(movePosition))
		{
			// Aiming can start only while the enemy force is in ATTACK, the finger is down on
			// ground and no aim is running; a false result leaves it unstarted so later frames
			// retry.
			bool startResult = playerScript.StartAim(movePosition);
			if (startResult)
			{
				aimStarted = true;
			}
			else
			{
				aimStarted = false;
			}
		}
		if(onPressed && aimStarted)
		{
			// positionDelta is the finger's move since the last frame, zero while it is held
			// still. A squared delta under 2 means a move of less than about 1.4 pixels.
			if(positionDelta.sqrMagnitude < 2f)
			{
				// For example, a finger held still at 60 fps reaches 1.0 after 60 frames and locks
				// on the 61st; any larger move resets the count and unlocks.
				lockAccum += Time.deltaTime;
			}
			else
			{
				lockAccum = 0f;
			}
			if(lockAccum > 1f)
			{
				playerScript.LockAim(true);
			}
			else
			{
				playerScript.LockAim(false);
				// Dragging off the ground cancels the aim on the player; aimStarted stays set
				// until release.
				if (playerScript.IsHitGround(movePosition))
				{
					playerScript.Drag(movePosition);
				}
				else
				{
					playerScript.CancelAim();
				}
			}
		}
		// The attack fires only if the release point is on ground, but aiming always ends on
		// release.
		if(enableAttack)
		{
			if (playerScript.IsHitGround(releasePosition))
			{
				playerScript.Attack();
			}
			aimStarted = false;
		}
		// Stored after all checks so the next frame's delta is measured from this frame's
		// position.
		movePositionPrev = movePosition;
	}
	
	//=============================================
	//	FSM
	//=============================================
	//-------------------------------
	IEnumerator PREFARE_STATE()
	{
		// prepare player
		GameObject objectPlayer = LsObjectPool.Static.Take("PLAYER");
		// Takes the player from the pool and snaps both UI roots to the idle layout without
		// tweening before the idle transition.
		playerScript = objectPlayer.GetComponent<N5UnitPlayer>();
		playerScript.transform.position = transformSpawnPlayer.position;
		objectPlayer.SetActive(true);
		topRoot.transform.localPosition = new Vector3(0f, N5Config.Static.startUIIdlePositionTop, 0f);
		bottomRoot.transform.localPosition = new Vector3(0f, N5Config.Static.startUIIdlePositionBottom, 0f);

		// PREFARE hands off at once; the yield only ends this coroutine's frame.
		SetNextState(State.GOTO_IDLE);
		NextState();
		yield return null;
	}

	//-------------------------------
	IEnumerator IDLE_STATE()
	{
		// Shows the start screen and re-places the player, then waits until an event changes
		// m_State.
		startRoot.SetActive(true);
		playerScript.transform.position = transformSpawnPlayer.position;
		while(m_State == State.IDLE)
		{
			yield return null;
		}
		NextState();
	}

	//-------------------------------
	IEnumerator GOTO_IDLE_STATE()
	{
		// Stopping by name works because ON_GAME starts both pollers by name.
		StopCoroutine("CoroutineCheckAlert");
		StopCoroutine("CoroutineCheckSkillButton");

		buttonPause.gameObject.SetActive(false);
		// Reset runs before the UI tweens, so the HUD resets while it is still visible.
		Reset();

		// UI transition
		TweenPosition.Begin(topRoot, N5Config.Static.startUITransitionTime, new Vector3(0f, N5Config.Static.startUIIdlePositionTop, 0f));
		TweenPosition.Begin(bottomRoot, N5Config.Static.startUITransitionTime, new Vector3(0f, N5Config.Static.startUIIdlePositionBottom, 0f));
		// Every graphic under the gold and power panels fades from 1 to 0 over the transition
		// time.
		Graphic[] arrayGraphicGold = imageGoldBG.GetComponentsInChildren<Graphic>();
		foreach(Graphic aGraphic in arrayGraphicGold)
		{
			TweenAlpha aTween = TweenAlpha.Begin(aGraphic.gameObject, N5Config.Static.startUITransitionTime, 0f);
			aTween.from = 1f;
		}
		Graphic[] arrayGraphicAttack = imagePowerBG.GetComponentsInChildren<Graphic>();
		foreach (Graphic aGraphic in arrayGraphicAttack)
		{
			TweenAlpha aTween = TweenAlpha.Begin(aGraphic.gameObject, N5Config.Static.startUITransitionTime, 0f);
			aTween.from = 1f;
		}
		
		// camera
		OrbitCamera orbitCamera = Camera.main.GetComponent<OrbitCamera>();
		// The camera lowers its angle by startCameraAngleSpeed per second until it passes the idle
		// angle.
		float targetY = N5Config.Static.startCameraIdleAngle;
		while(true)
		{
			orbitCamera._y -= Time.deltaTime * N5Config.Static.startCameraAngleSpeed;
			// control zoom
			orbitCamera._distance = N5Config.Static.startCameraGameZoom - (N5Config.Static.startCameraGameZoom - N5Config.Static.startCameraIdleZoom) * (1f - (N5Config.Static.startCameraIdleAngle - orbitCamera._y) / (N5Config.Static.startCameraIdleAngle - N5Config.Static.startCameraGameAngle));
			// Zoom follows the angle linearly. For example, with idle angle 10, game angle 40,
			// idle zoom 20 and game zoom 30, an angle of 25 gives 20 + 10 × (1 − 15/30) = 25.
			orbitCamera._distance = N5Config.Static.startCameraIdleZoom + (N5Config.Static.startCameraGameZoom - N5Config.Static.startCameraIdleZoom) * (1f - (N5Config.Static.startCameraGameAngle - orbitCamera._y) / (N5Config.Static.startCameraGameAngle - N5Config.Static.startCameraIdleAngle));
			// On the frame it overshoots, angle and zoom snap exactly to the idle values.
			if(orbitCamera._y < targetY)
			{
				orbitCamera._y = targetY;
				orbitCamera._distance = N5Config.Static.startCameraIdleZoom;
				break;
			}
			yield return null;
		}

		// The game UI is hidden only after the camera arrives.
		gameRoot.SetActive(false);
		textVersion.gameObject.SetActive(true);
		// While the promotion is open, its close handler loads the banner instead.
		if(promotionRoot.activeSelf == false)
		{
			LsAdHelper.Static.ShowBanner();
		}
		Goto(State.IDLE);
	}

	//-------------------------------
	IEnumerator GOTO_READY_STATE()
	{
		// A collection is forced before play starts; the banner is hidden and the game UI shown.
		System.GC.Collect();
		LsAdHelper.Static.HideBanner();
		gameRoot.SetActive(true);
		textVersion.gameObject.SetActive(false);

		// UI transition
		TweenPosition.Begin(topRoot, N5Config.Static.startUITransitionTime, new Vector3(0f, N5Config.Static.startUIGamePositionTop, 0f));
		TweenPosition.Begin(bottomRoot, N5Config.Static.startUITransitionTime, new Vector3(0f, N5Config.Static.startUIGamePositionBottom, 0f));
		Graphic[] arrayGraphicGold = imageGoldBG.GetComponentsInChildren<Graphic>();
		foreach (Graphic aGraphic in arrayGraphicGold)
		{
			TweenAlpha aTween = TweenAlpha.Begin(aGraphic.gameObject, N5Config.Static.startUITransitionTime, 1f);
			aTween.from = 0f;
		}
		Graphic[] arrayGraphicAttack = imagePowerBG.GetComponentsInChildren<Graphic>();
		foreach (Graphic aGraphic in arrayGraphicAttack)
		{
			TweenAlpha aTween = TweenAlpha.Begin(aGraphic.gameObject, N5Config.Static.startUITransitionTime, 1f);
			aTween.from = 0f;
		}
		// The start screen is hidden and the run is reset before the enemy force starts, so
		// enemies begin with fresh inventory and prices.
		startRoot.SetActive(false);
		Reset();
		enemyForce.StartGame();

		OrbitCamera orbitCamera = Camera.main.GetComponent<OrbitCamera>();
		// This camera move mirrors the idle one, raising the angle to the game angle with the same
		// zoom mapping.
		float targetY = N5Config.Static.startCameraGameAngle;
		while(true)
		{
			orbitCamera._y += Time.deltaTime * N5Config.Static.startCameraAngleSpeed;
			// control zoom
			orbitCamera._distance = N5Config.Static.startCameraIdleZoom + (N5Config.Static.startCameraGameZoom - N5Config.Static.startCameraIdleZoom) * (1f - (N5Config.Static.startCameraGameAngle - orbitCamera._y) / (N5Config.Static.startCameraGameAngle - N5Config.Static.startCameraIdleAngle));
			if (orbitCamera._y >= targetY)
			{
				orbitCamera._y = targetY;
				orbitCamera._distance = N5Config.Static.startCameraGameZoom;
				break;
			}
			yield return null;
		}
		// READY is entered only after the camera reaches the game angle.
		Goto(State.READY);
	}

	//-------------------------------
	IEnumerator READY_STATE()
	{
		// After one second, the start image pops from 10% scale with an elastic ease over 0.5 s
		// and holds for a second before fading out.
		yield return new WaitForSeconds(1f);
		imageGameStart.gameObject.SetActive(true);
		Hashtable hash_scale = LsUtiliTween.AddHash_scale(null, imageGameStart.transform.localScale * 0.1f);
		hash_scale = LsUtiliTween.AddHash_time(hash_scale, 0.5f);
		hash_scale = LsUtiliTween.AddHash_easetype(hash_scale, iTween.EaseType.easeOutElastic);
		iTween.ScaleFrom(imageGameStart.gameObject, hash_scale);
		yield return new WaitForSeconds(1f);
		LsAdHelper.Static.HideBanner();
		LsUIFadein uiFadeStart = imageGameStart.GetComponent<LsUIFadein>();
		uiFadeStart.FadeoutDeactive();
		// The tips run only until the application records them as done.
		if (N5Application.Static.IsDoneTip() == false)
		{
			SetNextState(State.TIP);
		}
		else
		{
			SetNextState(State.ON_GAME);
		}
		NextState();
	}

	//-------------------------------
	IEnumerator TIP_STATE()
	{
		// Each tip waits until its object is deactivated by ON_CLICK_TIP_CLOSE, then the index
		// advances with a 0.5 s pause; the loop ends once the index reaches the array length.
		while (true)
		{
			if (tipProgress < arrayTip.Length)
			{
				canvasTip.SetActive(true);
				arrayTip[tipProgress].SetActive(true);
				N5SceneManager.Static.RegisterClose(ON_CLICK_TIP_CLOSE);
				// On the fifth tip, with ads available, the reward label is filled and the ad
				// button offered, but only if the player is idle.
				if (tipProgress == 4 && LsAdHelper.Static.IsThereAds())
				{
					textAdWatchReward.text = N5Inven.Static.GetWatchAdReward(currentStage).ToString();
					EnableAdWatch(true);
				}
				while (true)
				{
					if (arrayTip[tipProgress].gameObject.activeSelf == false)
					{
						tipProgress++;
						break;
					}
					yield return null;
				}
			}
			else
			{
				break;
			}
			yield return new WaitForSeconds(0.5f);
		}

		// Tips are marked done and their canvas is destroyed, so later games go straight to
		// ON_GAME.
		N5Application.Static.DoneTip();
		Destroy(canvasTip);
		SetNextState(State.ON_GAME);
		NextState();
	}

    //-------------------------------
    IEnumerator ON_GAME_STATE()
	{
		// Both pollers are started by name so GOTO_IDLE and END can stop them by name.
		StartCoroutine("CoroutineCheckAlert");
		StartCoroutine("CoroutineCheckSkillButton");
		playerScript.StartGame();
		buttonPause.gameObject.SetActive(true);
		// One increment per game started; the review prompt measures its gap in these units.
		N5Application.Static.saveData.playTime++;
		// Touch is processed every frame until an event changes the state; the pause button is
		// hidden only after the handoff.
		while(m_State == State.ON_GAME)
		{
			if (testFxMode == false)
			{
				UpdateTouch();
			}
			yield return null;
		}
		NextState();
		buttonPause.gameObject.SetActive(false);
	}

	//-------------------------------
	IEnumerator END_STATE()
	{
		// The orbit camera is disabled so the shake below controls the camera rotation.
		StopCoroutine("CoroutineCheckAlert");
		StopCoroutine("CoroutineCheckSkillButton");

		// FLOW : play death effect
		{
			orbitCamera.enabled = false;

			objectSmokeRoot.SetActive(true);
			imageGameOver.gameObject.SetActive(true);
			LsEventListener.Broadcast("EVENT_STOP_SOUND_BGM", new object[]{
				SOUND_BGM.BGM_1
			});
			Hashtable hash_scale = LsUtiliTween.AddHash_scale(null, imageGameOver.transform.localScale * 0.1f);
			hash_scale = LsUtiliTween.AddHash_time(hash_scale, 0.5f);
			hash_scale = LsUtiliTween.AddHash_easetype(hash_scale, iTween.EaseType.easeOutElastic);
			iTween.ScaleFrom(imageGameOver.gameObject, hash_scale);
			// Each child emitter is cleared and then emits one burst, so a second game over starts
			// clean.
			ParticleEmitter [] arrayEmitter = objectSmokeRoot.GetComponentsInChildren<ParticleEmitter>();
			foreach(ParticleEmitter aEmitter in arrayEmitter)
			{
				aEmitter.ClearParticles();
				aEmitter.Emit();
			}
        }
		LsEventListener.Broadcast("EVENT_UI_PRINCESS_ENDING");
		// The shake runs far longer than the ending wait; it is removed after 3.5 s, before the
		// orbit camera is re-enabled.
		iTween.ShakeRotation(Camera.main.gameObject, Vector3.one * 0.05f, 100F);

		yield return new WaitForSeconds(3.5f);

		LsEventListener.Broadcast("EVENT_UI_ENDING_EVENT_ENDED");
		LsUtiliTween.RemoveTweenRecursive(Camera.main.gameObject);
		orbitCamera.enabled = true;

		// The result and save run after the ending effects, before the return to idle.
		ProcessGameResult();
		// disable image over
		imageGameOver.gameObject.SetActive(false);
		// reset princess
		LsEventListener.Broadcast("EVENT_UI_PRINCESS_ANIMATION", new object[]{
			"idle"
		});
		SetNextState(State.GOTO_IDLE);
		NextState();
	}



	//-------------------------------
	//	for lock
	//-------------------------------
	int currentStage
	{
		// All stage reads and writes go through the secure variable.
		get { return secureCurrentStage.Get(); }
		set { secureCurrentStage.Set(value); }
	}

	//-------------------------------
	void PlayEffectTextScale (Vector3 originScale, Text inText, float targetScale = 1.35f)
	{
		// Resetting to the base scale first keeps repeated pops from compounding. For example, a
		// target of 2.5 makes the text start 2.5 times as tall and bounce back over 0.35 s.
		inText.transform.localScale = originScale;
		
		Hashtable hash_scale = LsUtiliTween.AddHash_y(null, originScale.y * targetScale );
		hash_scale = LsUtiliTween.AddHash_time(hash_scale, 0.35f);
		hash_scale = LsUtiliTween.AddHash_easetype(hash_scale, iTween.EaseType.easeOutBounce);
		iTween.ScaleFrom(inText.gameObject, hash_scale); 
	}

	//-------------------------------
	void InitUIControl()
	{
		// spell
		buttonSkill1.interactable = false;
		// buy&upgrade
		buttonBuy.interactable = false;
		// Buttons start disabled; the poller enables them once conditions hold.
		buttonUpgrade.interactable = false;
		// watch
		buttonAd.interactable = false;
		// An earned but unused ad is forfeited on reset.
		haveAdWatch	= false;
		watchAdCount = 0;

		// The run starts at the scene manager's start stage; past stage 1, gold is replaced by the
		// amount CalculateGold gives for that stage.
		currentStage = N5SceneManager.Static.startStage;
		SetGoldWithScaling(N5Inven.Static.GetSpellCostThunder(currentStage), textSkill1);
		textStage.text = currentStage.ToString();
		textBest.text = N5Application.Static.saveData.maxStage.ToString();
		// "?" stays until the ad icon lands and fixes a reward.
		textAdWatchReward.text = "?";
		// FLOW : reset tween
		TweenEnableButton(buttonSkill1.gameObject, false, 1.025f);
		TweenEnableButton(buttonUpgrade.gameObject, false, 1.025f);
		TweenEnableButton(buttonBuy.gameObject, false, 1.025f);
		if (currentStage > 1)
		{
			N5Inven.Static.gold = N5Data.Static.CalculateGold (currentStage);
			SetGoldWithScaling(N5Inven.Static.gold, textGold);
			PlayEffectTextScale(originalLocalScaleGold, textGold, 1.35f);
		}
	}

	//-------------------------------
	IEnumerator CoroutineCheckAlert()
	{
		// Shows one alert at a time from the queue's head; after starting one it waits 1.5 s, then
		// keeps checking each frame until onMessage clears.
		while(true)
		{
			if(onMessage == false)
			{
				if(listAlerts.Count > 0)
				{
					MSG_CENTER alert = listAlerts[0];
					listAlerts.Remove(alert);
					// Alerts stay on screen 1.75 s plus a 0.25 s fade.
					StartCoroutine(CoroutineAlert(arrayImageMessage[(int)alert], 1.75f, (alert == MSG_CENTER.ALERT_ENEMY)));
					yield return new WaitForSeconds(1.5f);
				}
			}
			yield return null;
		}
	}

	//-------------------------------
	IEnumerator CoroutineMsg (Image imageMsg, float inDuration)
	{
		// The flag is set before the first yield, so a request in the same frame is already
		// blocked.
		onMessage = true;
		yield return null;

		// FLOW : 사라질 때 swing과 함께 사라지기 때문에 on / off
		imageMsg.gameObject.SetActive(true);

        // FLOW : 1. disable
        Graphic [] arrayGraphic = imageMsg.gameObject.GetComponentsInChildren<Graphic>();
        foreach (Graphic aGraphic in arrayGraphic)
        {
            // Alpha is zeroed on every child graphic while keeping their RGB.
            aGraphic.color = new Color(aGraphic.color.r, aGraphic.color.g, aGraphic.color.b, 0f);
		}

		// FLOW : 2. scale animation
		Hashtable hash_scale = LsUtiliTween.AddHash_scale(null, originalLocalScaleAlert * 0.1f);
		hash_scale = LsUtiliTween.AddHash_time(hash_scale, 0.5f);
		hash_scale = LsUtiliTween.AddHash_easetype(hash_scale, iTween.EaseType.easeOutElastic);
		iTween.ScaleFrom(imageMsg.gameObject, hash_scale);

		// FLOW : 3. keep duration
		yield return new WaitForSeconds(inDuration);

		// FLOW : 4. fadeout
		Hashtable hash_fade = LsUtiliTween.AddHash_alpha(null, 0f);
		hash_fade = LsUtiliTween.AddHash_time(hash_fade, 0.1f);
		hash_fade = LsUtiliTween.AddHash_looptype(hash_fade, iTween.LoopType.none);
		iTween.FadeTo(imageMsg.gameObject, hash_fade);
		yield return new WaitForSeconds(0.1f);
		// Leftover tweens are removed so the next showing starts from a clean state.
		LsUtiliTween.RemoveTweenRecursive(imageMsg.gameObject);
		imageMsg.gameObject.SetActive(false);
		onMessage = false;
	}

	//-------------------------------
	IEnumerator CoroutineAlert (Image imageMsg, float inDuration, bool useRedMask)
	{
		// The same gate as CoroutineMsg, so alerts and Good/Nice messages never overlap.
		onMessage = true;
		yield return null;

		// FLOW : 사라질 때 swing과 함께 사라지기 때문에 on / off
		imageMsg.gameObject.SetActive(true);

		// FLOW : 1. scale animation
		Hashtable hash_scale = LsUtiliTween.AddHash_scale(null, originalLocalScaleAlert * 0.1f);
		hash_scale = LsUtiliTween.AddHash_time(hash_scale, 0.5f);
		hash_scale = LsUtiliTween.AddHash_easetype(hash_scale, iTween.EaseType.easeOutElastic);
		iTween.ScaleFrom(imageMsg.gameObject, hash_scale);

		// FLOW : 2. blink effect
		Color imageColorBackup = imageMsg.color;
		if(useRedMask)
		{
			Hashtable hash_color = LsUtiliTween.AddHash_alpha(null, 1f);
			// Each pass of the ping-pong takes a third of the duration, about 0.58 s for the 1.75
			// s alerts.
			hash_color = LsUtiliTween.AddHash_time(hash_color, inDuration / 3f);
			hash_color = LsUtiliTween.AddHash_looptype(hash_color, iTween.LoopType.pingPong);

			iTween.FadeTo(imageMsg.gameObject, hash_color);
		}

		// FLOW : 3. keep duration
		yield return new WaitForSeconds(inDuration);

		// FLOW : 4. fadeout
		Hashtable hash_fade = LsUtiliTween.AddHash_alpha(null, 0f);
		hash_fade = LsUtiliTween.AddHash_time(hash_fade, 0.25f);
		hash_fade = LsUtiliTween.AddHash_looptype(hash_fade, iTween.LoopType.none);
		iTween.FadeTo(imageMsg.gameObject, hash_fade);
		yield return new WaitForSeconds(0.25f);
		imageMsg.color = imageColorBackup;
		LsUtiliTween.RemoveTweenRecursive(imageMsg.gameObject);
		imageMsg.gameObject.SetActive(false);
		onMessage = false;
	}

	//-------------------------------
	bool CanSpellThunder()
	{
		// Thunder needs living monsters, enough gold at the current stage, an idle player, an
		// attacking enemy force and no thunder used yet this stage.
		return enemyForce.IsThereAnyMonster() && N5Inven.Static.gold >= N5Inven.Static.GetSpellCostThunder(currentStage)
			&& playerScript.GetState() == N5UnitPlayer.PLAYERSTATE.IDLE && enemyForce.GetState() == N5EnemyForce.State.ATTACK && canPlayThunderStage;
	}

	//-------------------------------
	bool CanSpellThunderState()
	{
		// The state-only part of the thunder check.
		return playerScript.GetState() == N5UnitPlayer.PLAYERSTATE.IDLE && enemyForce.GetState() == N5EnemyForce.State.ATTACK;
	}

	//-------------------------------
	bool CanSpellFireball()
	{
		// Like the thunder check but with the fireball cost and no per-stage limit.
		return enemyForce.IsThereAnyMonster() && N5Inven.Static.gold >= N5Inven.Static.GetSpellCostFireball(currentStage)
		&& playerScript.GetState() == N5UnitPlayer.PLAYERSTATE.IDLE && enemyForce.GetState() == N5EnemyForce.State.ATTACK;
	}	

	//-------------------------------
	IEnumerator CoroutineCheckSkillButton()
	{
        // END is the starting value, so the first pass always runs unless a real state is END.
        N5EnemyForce.State preStateEnemy = N5EnemyForce.State.END;
        N5UnitPlayer.PLAYERSTATE preStatePlayer = N5UnitPlayer.PLAYERSTATE.END;
		while(true)
		{
			// Work is skipped on frames where nothing is flagged and neither state changed.
			if(needUpdateSkillButton || preStateEnemy != enemyForce.GetState() || preStatePlayer != playerScript.GetState())
			{
				needUpdateSkillButton = false;

				bool conditionSkill1 = CanSpellThunder() && spellManager.CanSpell(N5Spell.Type.THUNDER);
				conditionSkill1 = conditionSkill1 && CanSpellThunderState();
				// Effects and tweens are touched only when a button's state actually flips, so
				// they are not restarted every frame.
				if(buttonSkill1.interactable != conditionSkill1)
				{
					buttonSkill1.interactable = conditionSkill1;
					if(conditionSkill1)
					{
						LsEventListener.Broadcast("EVENT_FXGUI_PLAY", new object[]{
							N5SkeletonAnimator.EVENT.ENABLE_BUTTON_THUNDER
						});
					}
					else
					{
						LsEventListener.Broadcast("EVENT_FXGUI_STOP", new object[]{
							N5SkeletonAnimator.EVENT.ENABLE_BUTTON_THUNDER
						});
					}
					TweenEnableButton(buttonSkill1.gameObject, conditionSkill1, 1.025f);
				}
				// Buy and upgrade need an idle player and an enemy force in a user-control state.
				bool canState = (playerScript.GetState() == N5UnitPlayer.PLAYERSTATE.IDLE) && enemyForce.IsUserControlState();

				bool canBuy = canState && (N5Inven.Static.gold >= N5Inven.Static.GetBuyPrice(currentStage));
				if(canBuy != buttonBuy.interactable)
				{
					buttonBuy.interactable = canBuy;
					if(canBuy)
					{
						LsEventListener.Broadcast("EVENT_FXGUI_PLAY", new object[]{
							N5SkeletonAnimator.EVENT.ENABLE_BUTTON_BUY
						});
					}
					else
					{
						LsEventListener.Broadcast("EVENT_FXGUI_STOP", new object[]{
							N5SkeletonAnimator.EVENT.ENABLE_BUTTON_BUY
						});
					}
					TweenEnableButton(buttonBuy.gameObject, canBuy, 1.025f);
				}

				// upgrade
				bool canUpgrade = canState && (N5Inven.Static.gold >= N5Inven.Static.GetUpgradePrice(currentStage)) && (N5Inven.Static.myLevel < N5Config.Static.maxLevelup);
				// Upgrade also stops at maxLevelup regardless of gold.
				if(canUpgrade != buttonUpgrade.interactable)
				{
					buttonUpgrade.interactable = canUpgrade;
					if(canUpgrade)
					{
						LsEventListener.Broadcast("EVENT_FXGUI_PLAY", new object[]{
							N5SkeletonAnimator.EVENT.ENABLE_BUTTON_UPGRADE
						});
					}
					else
					{
						LsEventListener.Broadcast("EVENT_FXGUI_STOP", new object[]{
							N5SkeletonAnimator.EVENT.ENABLE_BUTTON_UPGRADE
						});
					}
					TweenEnableButton(buttonUpgrade.gameObject, canUpgrade, 1.025f);
				}

				// set preState
				preStateEnemy = enemyForce.GetState();
				// States are stored after the evaluation so the next change triggers exactly one
				// pass.
				preStatePlayer = playerScript.GetState();
			}
			yield return null;
		}
	}

	//-------------------------------
	void EnableAdWatch(bool inEnable)
	{
		// Enabling has effect only while the player is idle; otherwise EVENT_PLAYER_STATE enables
		// the button on the next IDLE.
		if(inEnable)
		{
			// FLOW : 적이 다 뭍히기 전에 광고 보면 뭍하기 직후에 버튼 활성화
			if (playerScript.GetState() == N5UnitPlayer.PLAYERSTATE.IDLE)
			{
				buttonAd.interactable = true;
				TweenEnableButton(buttonAd.gameObject, true, 1.025f);
			}
		}
		else
		{
			buttonAd.interactable = false;
			// Disabling snaps the button to normal scale and dims its reward text and background
			// to 40% alpha.
			buttonAd.transform.localScale = Vector3.one;
			TweenEnableButton(buttonAd.gameObject, false, 1.025f);
			// FLOW : reser image color
			textAdWatchReward.color = new Color(1f, 1f, 1f, 0.4f);
			imageAdWatchRewardBG.color = new Color(1f, 1f, 1f, 0.4f);
		}
	}

	//-------------------------------
	void TweenEnableButton(GameObject inTarget, bool inEnable, float targetScale = 1.025f)
	{
		// Buttons without a TweenScale are left untouched.
		TweenScale tweenScale = inTarget.GetComponent<TweenScale>();
		if(tweenScale)
		{
			// Enabled, the button ping-pongs to targetScale every 0.2 s; disabled, it snaps back
			// to scale 1.
			tweenScale.to = Vector3.one * targetScale;
			tweenScale.enabled = inEnable;
			tweenScale.style = UITweener.Style.PingPong;
            tweenScale.duration = 0.2f;
			if(inEnable == false)
			{
				inTarget.transform.localScale = Vector3.one;
			}
			tweenScale.ResetToBeginning();
		}
	}

    //-------------------------------
    IEnumerator CoroutineFireballMark()
	{
		// The column assumes 4-unit tiles from leftTop. For example, a player x of 10 with leftTop
		// x 0 gives floor(2.5) = 2, and the tile centers sit at x 10.
		onFireballMark = true;
		int tileX = Mathf.FloorToInt((playerScript.transform.position.x - enemyForce.leftTop.position.x) / 4f);
		Vector3 tilePositionOffset = new Vector3(0f, 0.1f, 0f);
		listFireballMarkTemp.Clear();
		// Ten markers are laid from row 9 to row 0, 0.025 s apart; row 9 sits at z −34 relative to
		// leftTop.
		for(int tileZ = 9; tileZ >= 0; tileZ--)
		{
			GameObject tileObject = LsObjectPool.Static.Take("tile_over");
			Vector3 positionFromTile = new Vector3(tileX * 4f + 2f, 0f, - tileZ * 4f + 2f);
			tileObject.transform.position = enemyForce.leftTop.position + positionFromTile + tilePositionOffset;
			tileObject.SetActive(true);
			listFireballMarkTemp.Add(tileObject);
			yield return new WaitForSeconds(0.025f);
		}
		// Markers stay until SpellFireball clears onFireballMark, then return to the pool.
		while(onFireballMark)
		{
			yield return null;
		}
		// clear temp
		foreach(GameObject aThrowMark in listFireballMarkTemp)
		{
			LsObjectPool.Static.Return(aThrowMark);
		}
	}
	
	//-------------------------------
	void SpellThunder()
	{
		// Conditions are re-checked because button state may lag a frame; the cost is the current
		// stage's, and the stage's thunder is then marked used.
		if(CanSpellThunder() && spellManager.CanSpell(N5Spell.Type.THUNDER))
		{
			if(spellManager)
			{
				spellManager.Spell_Thunder();
			}
			N5Inven.Static.gold -= N5Inven.Static.GetSpellCostThunder(currentStage);
			LsEventListener.Broadcast("EVENT_REFRESH_UI");

			canPlayThunderStage = false;
			needUpdateSkillButton = true;
		}
	}
	//-------------------------------
	void SpellFireball()
	{
		if(CanSpellFireball() && spellManager.CanSpell(N5Spell.Type.FIREBALL))
		{
			// The same tile column formula as the fireball marker.
			int targetTileX = Mathf.FloorToInt((playerScript.transform.position.x - enemyForce.leftTop.position.x) / 4f);
			if(spellManager)
			{
				spellManager.Spell_Fireball(targetTileX);
			}
			N5Inven.Static.gold -= N5Inven.Static.GetSpellCostFireball(currentStage);
			LsEventListener.Broadcast("EVENT_REFRESH_UI");
			// Ends any running fireball marker.
			onFireballMark = false;
		}
	}
	
	//=============================================
	//	CALLBACK
	//=============================================
	public void ON_CLICK_START()
	{
		// Hides the start screen after instantiating the play canvas.
		Instantiate(prefabCanvasPlay);
		startRoot.SetActive(false);
	}
	public void ON_CLICK_RESTART()
	{
		Instantiate(prefabCanvasPlay);
	}
	public void ON_CLICK_EXIT()
	{
		// Goes through the event so this class's own handler performs the GOTO_IDLE switch; music
		// restarts because END stopped it.
		LsEventListener.Broadcast("EVENT_GOTO_IDLE");
		resultRoot.SetActive(false);
		LsEventListener.Broadcast("EVENT_PLAY_SOUND_BGM", new object[]{
			SOUND_BGM.BGM_1
		});
	}
	
	public void ON_CLICK_LEADERBOARD()
	{
		// The leaderboard opens only when logged in.
		if(LsGPGS.Static.isLogined)
		{
			Social.ShowLeaderboardUI();
		}
	}

	public void ON_CLICK_SHARE()
	{
		// Builds an Android ACTION_SEND plain-text intent with a store link and opens the system
		// share chooser through the current Unity activity.
		string strPackageName = @"com.pelvovel.p005";
		string buyLink = @"https://market.android.com/details?id=" + strPackageName;
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), string.Empty);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "ArkaNights!\n" + buyLink);
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject jChooser = intentObject.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Game");
		currentActivity.Call("startActivity", jChooser);
	}

	public void ON_CLICK_SETTING()
	{
		canvasSetting.SetActive(true);
		// The music label is looked up by string id from N5Data.
		bool isEnable = N5SoundManager.Static.IsEnableMusic();
		if (isEnable)
			textSettingMusic.text = N5Data.Static.GetString(10036); // on
		else
			textSettingMusic.text = N5Data.Static.GetString(10007); //"OFF"
		buttonLogout.interactable = LsGPGS.Static.isLogined;
		N5SceneManager.Static.RegisterClose(ON_CLICK_SETTING_CLOSE);
	}

	public void ON_CLICK_SETTING_LOGOUT()
	{
		if (LsGPGS.Static.isLogined)
		{
			LsGPGS.Static.Logout();
		}
		// The leaderboard button is disabled whether or not a logout actually happened.
		buttonLeaderboard.interactable = false;
	}

	public void ON_CLICK_SETTING_MUSIC()
	{
		bool isEnable = N5SoundManager.Static.IsEnableMusic();
		// The value is read back after toggling, so the label shows the sound manager's real
		// state.
		N5SoundManager.Static.EnableMusic(!isEnable);
		isEnable = N5SoundManager.Static.IsEnableMusic();

		if (isEnable)
			textSettingMusic.text = N5Data.Static.GetString(10036); // on
		else
			textSettingMusic.text = N5Data.Static.GetString(10007);
	}

	public void ON_CLICK_SETTING_LANGUAGE()
	{
		// Registers its close handler before showing the language panel.
		N5SceneManager.Static.RegisterClose(ON_CLICK_LANGUAGE_CLOSE);
		canvasLanguage.SetActive(true);
	}

	public void ON_CLICK_SETTING_CLOSE()
	{
		// Each close handler unregisters itself before hiding its panel.
		N5SceneManager.Static.UnregisterClose(ON_CLICK_SETTING_CLOSE);
		canvasSetting.SetActive(false);
	}

	public void ON_CLICK_LANGUAGE_CLOSE()
	{
		N5SceneManager.Static.UnregisterClose(ON_CLICK_LANGUAGE_CLOSE);
		canvasLanguage.SetActive(false);
	}

	public void ON_CLICK_LANGUAGE_SELECT(string inParam)
	{
		// A recognized choice is stored in PlayerPrefs under "LANGUAGE" and the scene reloads; any
		// other parameter does nothing.
		if (inParam == "ENGLISH")
		{
			N5Data.Static.languageSelected = SystemLanguage.English;
			PlayerPrefs.SetInt("LANGUAGE", (int)N5Data.Static.languageSelected);
			N5SceneManager.Static.Load();
		}
		if (inParam == "KOREAN")
		{
			N5Data.Static.languageSelected = SystemLanguage.Korean;
			PlayerPrefs.SetInt("LANGUAGE", (int)N5Data.Static.languageSelected);
			N5SceneManager.Static.Load();
		}
	}

	//-------------------------------
	public void ON_CLICK_Skill1()
	{
		// The gold-thunder button mirrors the same check SpellThunder repeats before casting.
		bool canSpell = CanSpellThunder() && spellManager.CanSpell(N5Spell.Type.THUNDER);
		buttonThunderByGold.interactable = canSpell;
		SpellThunder();
	}
	public void ON_CLICK_Skill2()
	{
		SpellFireball();
	}
	public void ON_CLICK_AD()
	{
		// The reward arrives later in CallbackAdsFinished, and only for a completed ad.
		needUpdateSkillButton = true;
		LsAdHelper.Static.PlayAds(CallbackAdsFinished);
	}

	//-------------------------------
	public void ON_CLICK_BUY()
	{
		// The price is taken for the current stage; without enough gold nothing happens.
		int buyPrice = N5Inven.Static.GetBuyPrice (currentStage);
		if (N5Inven.Static.gold >= buyPrice)
		{
			// sum
			N5Inven.Static.gold -= buyPrice;
			N5Inven.Static.AddUnit();
			PlayEffectTextScale(originalLocalScaleGold, textGold, 1.35f);
			PlayEffectTextScale(originalLocalScaleBuyPrice, textBuyPrice, 1.5f);
			PlayEffectTextScale(originalLocalScaleAttack, textAttack, 2.5f);
			PlayEffectTextScale(originalLocalScaleHave, textHave, 1.5f);

			LsEventListener.Broadcast("EVENT_REFRESH_UI");
			needUpdateSkillButton = true;

			//------------------
			// FLOW : make digit effect with caculated start position
			GameObject digitObject = LsObjectPool.Static.Take("AD_DIGIT");
			digitObject.SetActive(true);
			digitObject.transform.SetParent(scoreRoot, false);
			N5UIFlyup uiFlyup = digitObject.GetComponent<N5UIFlyup>();
			uiFlyup.Fly(textHave.transform.position, 0.5f, 1f, CallbackFlytoBuy);
			// FLOW : fx effect for buy
			fxBuyUnit.gameObject.SetActive(false);
			// Toggling off and on restarts the animator from its first frame.
			fxBuyUnit.gameObject.SetActive(true);
		}
	}
	private void CallbackFlytoBuy()
	{
		// A second refresh when the digit lands updates labels again after the flight.
		LsEventListener.Broadcast("EVENT_REFRESH_UI");
	}

	//-------------------------------
	public void ON_CLICK_UPGRADE()
	{
		// Same flow as buying, but it raises the level instead of adding a unit.
		int upgradePrice = N5Inven.Static.GetUpgradePrice(currentStage);
		if (N5Inven.Static.gold >= upgradePrice)
		{
			// sum
			N5Inven.Static.gold -= upgradePrice;
			N5Inven.Static.Upgrade();
			PlayEffectTextScale(originalLocalScaleGold, textGold, 1.35f);
			PlayEffectTextScale(originalLocalScaleUpgradePrice, textUpgradePrice, 1.5f);
			PlayEffectTextScale(originalLocalScaleLevel, textLevel, 1.5f);

			LsEventListener.Broadcast("EVENT_REFRESH_UI");
			needUpdateSkillButton = true;

			//------------------
			// FLOW : make digit effect with caculated start position
			GameObject digitObject = LsObjectPool.Static.Take("AD_DIGIT");
			digitObject.SetActive(true);
			digitObject.transform.SetParent(scoreRoot, false);
			N5UIFlyup uiFlyup = digitObject.GetComponent<N5UIFlyup>();
			uiFlyup.Fly(textLevel.transform.position, 0.5f, 1f, CallbackFlytoUpgrade);
			// FLOW : fx effect for upgrade
			fxUpgradeUnit.gameObject.SetActive(false);
			fxUpgradeUnit.gameObject.SetActive(true);
		}
	}
	private void CallbackFlytoUpgrade()
	{
		LsEventListener.Broadcast("EVENT_REFRESH_UI");
	}

    public void ON_CLICK_PAUSE()
	{
		// Only opens the pause panel; the game state is not changed here.
		pauseRoot.SetActive(true);
	}
    public void ON_CLICK_THUNDER_CLOSE()
    {
        N5SceneManager.Static.UnregisterClose(ON_CLICK_THUNDER_CLOSE);
        canvasThunder.SetActive(false);
    }
    public void ON_CLICK_THUNDER_GOLD()
    {
        // Closes the thunder panel and casts immediately, paying with gold.
        N5SceneManager.Static.UnregisterClose(ON_CLICK_THUNDER_CLOSE);
        needUpdateSkillButton = true;
        canvasThunder.SetActive(false);
        SpellThunder();
    }

    /// <summary>
    /// Marks the review as done so ProcessGameResult never prompts again, saves at once, then opens
    /// the store page.
    /// </summary>
    public void ON_CLICK_REVIEW_GOTO()
    {
        N5SceneManager.Static.UnregisterClose(ON_CLICK_REVIEW_NEXTTIME);

        reviewRoot.SetActive(false);
        N5Application.Static.saveData.doneReview = 1;
        N5Application.Static.SaveGame();
        string strPackageName = @"com.pelvovel.p005";
        Application.OpenURL("market://details?id=" + strPackageName);
    }

    public void ON_CLICK_REVIEW_NEXTTIME()
    {
        N5SceneManager.Static.UnregisterClose(ON_CLICK_REVIEW_NEXTTIME);
        reviewRoot.SetActive(false);
    }

	//-------------------------------
    public void CallbackAdsFinished(bool isComplete)
	{
		// Only a completed ad pays. The stored reward is used when one was fixed, otherwise one is
		// computed for the current stage, and it flies from the canvas root with needGoldPlus
		// true.
		if(isComplete)
		{
			haveAdWatch = false;
			EnableAdWatch(false);
			int addGold = (adWatchRewardCurrent == 0 ? N5Inven.Static.GetWatchAdReward(currentStage) : adWatchRewardCurrent);
			FlyGold(addGold, canvasRoot.transform.position, true, true);
			watchAdCount++;
		}
	}

	//-------------------------------
	public void ON_CLICK_THUNDER_AD()
	{
		// Playing an ad from the thunder panel shares the same reward callback as the main ad
		// button.
		N5SceneManager.Static.UnregisterClose(ON_CLICK_THUNDER_CLOSE);
		needUpdateSkillButton = true;
		LsAdHelper.Static.PlayAds(CallbackAdsFinished);
	}

	//-------------------------------
	public void ON_CLICK_TIP_CLOSE()
	{
		// Deactivating the tip objects is what lets TIP_STATE's inner loop advance.
		canvasTip.SetActive(false);
		foreach (GameObject aObject in arrayTip)
		{
			aObject.SetActive(false);
		}
		N5SceneManager.Static.UnregisterClose(ON_CLICK_TIP_CLOSE);
	}

	//-------------------------------
	public void ON_CLICK_PROMOTION_GOTO()
	{
		// Opens a store page through a market URI.
		string strPackageName = "com.pelvovel.p007";
		Application.OpenURL("market://details?id=" + strPackageName);
	}

	//-------------------------------
	public void ON_CLICK_PROMOTION_CLOSE()
	{
		// The banner is loaded only here, after the promotion panel closes.
		promotionRoot.SetActive(false);
		N5SceneManager.Static.UnregisterClose(ON_CLICK_PROMOTION_CLOSE);
		LsAdHelper.Static.LoadBanner();
	}
}

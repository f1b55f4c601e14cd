/*
 * Builds the play scene in one pass: the scene starter, a GameMaster object carrying the game
 * master, enemy force and spells, the orbit camera, the walled field, the princess and knight, and
 * a UI root placed in front of where the game camera looks from. Build reads startCameraGameAngle
 * and startCameraGameZoom from the Global prefab's N5Config, so GamePrefabs.Build must run first.
 * Most references land in fields of N5GameMaster, and most buttons send persistent calls to it by
 * method name; the pause popup and the CanvasPlay dialog call their own components. Panels are
 * built active and deactivated once filled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// S2_Play: the field (4-unit tiles from leftTop, walls, ground, touch plane), the game master, the
/// orbit camera, the UI canvas, the princess, the knight and the GUI effects.
/// </summary>
public static class PlayScene
{
	/// <summary>
	/// The vertical field of view of the game camera, in degrees. The canvas scale uses the same
	/// value, so both must change together.
	/// </summary>
	const float FOV = 90f;
	/// <summary>
	/// The distance in world units from the computed eye point to the UI root, along the view
	/// direction.
	/// </summary>
	const float PLANE = 10f;

	public static void Build()
	{
		Make.Obj(null, "SceneStarter").AddComponent<N5SceneStarter>().prefabGlobal = GamePrefabs.global;

		GameObject master = Make.Obj(null, "GameMaster");
		N5GameMaster gm = master.AddComponent<N5GameMaster>();
		N5EnemyForce force = master.AddComponent<N5EnemyForce>();
		master.AddComponent<N5SpellManager>();
		// Each spell component gets its type here; both sit on the GameMaster object next to
		// N5SpellManager.
		master.AddComponent<N5SpellThunder>().typeSpell = N5Spell.Type.THUNDER;
		master.AddComponent<N5SpellFireball>().typeSpell = N5Spell.Type.FIREBALL;

		Camera cam = Make.Add<Camera>(null, "Main Camera");
		cam.tag = "MainCamera";
		cam.fieldOfView = FOV;
		OrbitCamera orbit = cam.gameObject.AddComponent<OrbitCamera>();
		// The orbit target is an empty object at z -10, and the canvas placement below also starts
		// from it.
		orbit.target = Make.Obj(null, "cameraTarget", 0f, 0f, -10f).transform;

		// field
		force.leftTop = Make.Obj(null, "leftTop", -12f, 0f, 16f).transform;
		// The player spawns at z -23, 2 units up-field from the ground block, which spans z -28 to
		// -25.
		gm.transformSpawnPlayer = Make.Obj(null, "transformSpawnPlayer", 0f, 0f, -23f).transform;
		GameObject field = Make.Obj(null, "field");
		// The walls are 2 thick and centred at x ±13, so their inner faces stand at x -12 and 12:
		// 24 units, or six 4-unit tiles across. leftTop, at x -12, sits on the left inner face, 4
		// units short of the top wall's inner face at z 20.
		Solid(field, "wallLeft", "wall", new Vector3(-13f, 1f, -3f), new Vector3(2f, 4f, 50f));
		Solid(field, "wallRight", "wall", new Vector3(13f, 1f, -3f), new Vector3(2f, 4f, 50f));
		Solid(field, "wallTop", "wall", new Vector3(0f, 1f, 21f), new Vector3(28f, 4f, 2f));
		// The ground block closes the near end across the full 28-unit width; all walls run from y
		// -1 to 3.
		Solid(field, "ground", "ground", new Vector3(0f, 1f, -26.5f), new Vector3(28f, 4f, 3f));
		// The touch plane is a trigger, so it does not block bodies. Its top face is at y 0, and
		// it covers x -13 to 13 and z -28 to 20.
		Solid(field, "ground_touch", "ground_touch", new Vector3(0f, -0.05f, -4f), new Vector3(26f, 0.1f, 48f)).isTrigger = true;
		Make.Obj(field, "rampart", 0f, 0f, -20f).AddComponent<N5RampartShake>();
		// The two smoke emitters hang 8 units either side of a root at z -20, which starts
		// inactive.
		gm.objectSmokeRoot = Make.Obj(null, "objectSmokeRoot", 0f, 0f, -20f);
		Make.Add<ParticleEmitter>(gm.objectSmokeRoot, "smokeLeft", -8f);
		Make.Add<ParticleEmitter>(gm.objectSmokeRoot, "smokeRight", 8f);
		Make.Off(gm.objectSmokeRoot);

		// The princess stands 2 up at z -15, and the knight stands at x -3, one unit behind the
		// spawn point's z.
		N5UIAnimationPrincess princess = Make.Add<N5UIAnimationPrincess>(null, "princess", 0f, 2f, -15f);
		princess.animControl = princess.gameObject.AddComponent<Animator>();
		// Her only listed renderer is the SkinnedMeshRenderer on her body child.
		princess.arrayRenderer = new Renderer[] { Make.Add<SkinnedMeshRenderer>(princess.gameObject, "body") };
		princess.textureNormal = Make.Tex("princess_normal");
		princess.textureEnding = Make.Tex("princess_ending");
		// The tear particles hang 1.5 above the princess's root.
		princess.tearRoot = Make.Obj(princess.gameObject, "tearRoot", 0f, 1.5f);
		Make.Add<ParticleEmitter>(princess.tearRoot, "tear");
		N5UIAnimationKnight knight = Make.Add<N5UIAnimationKnight>(null, "knight", -3f, 0f, -24f);
		knight.animControl = knight.gameObject.AddComponent<Animator>();

		// The canvas stands where the camera looks from in game, PLANE in front of it.
		N5Config config = GamePrefabs.global.GetComponent<N5Config>();
		// Example: angle 90 and zoom 20 turn the back offset (0,0,-20) into (0,20,0), putting the
		// eye at (0,20,-10). The forward offset (0,0,10) becomes (0,-10,0), so the UI root lands
		// at (0,10,-10), facing down.
		Quaternion view = Quaternion.Euler(config.startCameraGameAngle, 0f, 0f);
		Vector3 eye = orbit.target.position + view * new Vector3(0f, 0f, -config.startCameraGameZoom);
		// The UI root takes the view rotation, so it faces the way the eye looks.
		Canvas(eye + view * new Vector3(0f, 0f, PLANE), view, gm);
	}

	static BoxCollider Solid(GameObject parent, string name, string layer, Vector3 center, Vector3 size)
	{
		// The object stands at the given centre with its box at zero offset; field stays at the
		// origin, so these centres are world positions.
		GameObject go = Make.Obj(parent, name, center.x, center.y, center.z);
		go.layer = LayerMask.NameToLayer(layer);
		return Make.Box(go, Vector3.zero, size);
	}

	/// The UI canvas faces the game camera; one unit of its children is one screen pixel.
	static void Canvas(Vector3 position, Quaternion rotation, N5GameMaster gm)
	{
		GameObject canvas = Make.UI(null, "Canvas");
		canvas.transform.position = position;
		canvas.transform.rotation = rotation;
		// At distance PLANE, a 90-degree view is 2*10*tan 45° = 20 units tall. Dividing by
		// Screen.height maps one child unit to one pixel, for example 20/1920 ≈ 0.0104 on a
		// 1920-pixel screen.
		canvas.transform.localScale = Vector3.one * (2f * PLANE * Mathf.Tan(FOV * 0.5f * Mathf.Deg2Rad) / Screen.height);
		// The cast holds because Make.UI creates the object with a RectTransform.
		gm.canvasRoot = (RectTransform)canvas.transform;
		// Unlike the lobby's version label, this one starts empty.
		gm.textVersion = Make.Label(canvas, "textVersion", "", 440f, -920f);

		GameObject top = gm.topRoot = Make.UI(canvas, "topRoot");
		// Child positions are pixels from the screen centre, so the gold box sits 340 left of
		// centre and 870 up.
		gm.imageGoldBG = Make.UI<Image>(top, "imageGoldBG", -340f, 870f);
		// The gold text starts at 0, and its transform doubles as transformGold.
		gm.textGold = Make.Label(gm.imageGoldBG.gameObject, "textGold", "0");
		gm.transformGold = gm.textGold.transform;
		// Each fixed label pairs with a value label 80 units to its right: Stage at y 900 and Best
		// at y 840.
		Make.Label(top, "labelStage", "Stage", -40f, 900f, 10004);
		gm.textStage = Make.Label(top, "textStage", "", 40f, 900f);
		Make.Label(top, "labelBest", "Best", -40f, 840f, 10005);
		gm.textBest = Make.Label(top, "textBest", "", 40f, 840f);
		gm.imagePowerBG = Make.UI<Image>(top, "imagePowerBG", 260f, 870f);
		gm.textAttack = Make.Label(gm.imagePowerBG.gameObject, "textAttack", "", 0f, 20f);
		gm.textHave = Make.Label(gm.imagePowerBG.gameObject, "textHave", "", 0f, -20f);
		gm.buttonPause = Make.Btn(top, gm, "ON_CLICK_PAUSE", 470f, 870f);

		GameObject bottom = gm.bottomRoot = Make.UI(canvas, "bottomRoot");
		// The four bottom buttons sit 260 apart on y -830. Buy, upgrade and skill 1 get a pulse
		// tween, while skill 2 is plain and is not kept on the game master.
		gm.buttonBuy = Make.Pulse(bottom, gm, "ON_CLICK_BUY", -390f, -830f);
		Make.Label(gm.buttonBuy.gameObject, "label", "Buy", 0f, 40f, 10002);
		gm.textBuyPrice = Make.Label(gm.buttonBuy.gameObject, "textBuyPrice", "", 0f, -30f);
		// The buy effect object starts inactive, and only its Animator is kept.
		gm.fxBuyUnit = Make.Off(Make.UI(gm.buttonBuy.gameObject, "fxBuyUnit")).AddComponent<Animator>();
		// Each pulsing button also carries a Spine effect tied to its own enable event.
		FxGui(gm.buttonBuy.gameObject, N5SkeletonAnimator.EVENT.ENABLE_BUTTON_BUY);
		gm.buttonUpgrade = Make.Pulse(bottom, gm, "ON_CLICK_UPGRADE", -130f, -830f);
		Make.Label(gm.buttonUpgrade.gameObject, "label", "Upgrade", 0f, 40f, 10003);
		gm.textLevel = Make.Label(gm.buttonUpgrade.gameObject, "textLevel", "", 0f, 80f);
		gm.textUpgradePrice = Make.Label(gm.buttonUpgrade.gameObject, "textUpgradePrice", "", 0f, -30f);
		gm.fxUpgradeUnit = Make.Off(Make.UI(gm.buttonUpgrade.gameObject, "fxUpgradeUnit")).AddComponent<Animator>();
		FxGui(gm.buttonUpgrade.gameObject, N5SkeletonAnimator.EVENT.ENABLE_BUTTON_UPGRADE);
		gm.buttonSkill1 = Make.Pulse(bottom, gm, "ON_CLICK_Skill1", 130f, -830f);
		gm.textSkill1 = Make.Label(gm.buttonSkill1.gameObject, "textSkill1", "", 0f, -30f);
		FxGui(gm.buttonSkill1.gameObject, N5SkeletonAnimator.EVENT.ENABLE_BUTTON_THUNDER);
		Make.Btn(bottom, gm, "ON_CLICK_Skill2", 390f, -830f);
		// The ad button sits above the row at (430,-620). It shows its reward text on a background
		// image, and that text starts as ?.
		gm.buttonAd = Make.Pulse(bottom, gm, "ON_CLICK_AD", 430f, -620f);
		gm.imageAdWatchRewardBG = Make.UI<Image>(gm.buttonAd.gameObject, "imageAdWatchRewardBG");
		gm.textAdWatchReward = Make.Label(gm.imageAdWatchRewardBG.gameObject, "textAdWatchReward", "?");

		gm.scoreRoot = Make.UI(canvas, "scoreRoot").transform;
		// The gold-gain effect is moved onto the gold box at (-340,870). The two record effects
		// stay at the centre with a playTime of 2 instead of the default -1.
		FxGui(canvas, N5SkeletonAnimator.EVENT.GAIN_GOLD).transform.localPosition = new Vector3(-340f, 870f, 0f);
		FxGui(canvas, N5SkeletonAnimator.EVENT.NEW_RECORD, 2f);
		FxGui(canvas, N5SkeletonAnimator.EVENT.NEW_RECORD_RESULT, 2f);

		GameObject game = gm.gameRoot = Make.UI(canvas, "gameRoot");
		// All game messages start hidden. The two alerts share a spot 300 above centre and go into
		// arrayImageMessage in the order enemy, then boss.
		gm.imageReady = Make.Off(Make.UI(game, "imageReady")).AddComponent<Image>();
		gm.imageGameStart = Make.Off(Make.UI(game, "imageGameStart")).AddComponent<Image>();
		gm.imageGameStart.gameObject.AddComponent<LsUIFadein>();
		gm.imageGameOver = Make.Off(Make.UI(game, "imageGameOver")).AddComponent<Image>();
		Make.Label(gm.imageGameOver.gameObject, "label", "Game over", 0f, 0f, 10027);
		gm.arrayImageMessage = new Image[] {
			Make.Off(Make.UI(game, "imageAlertEnemy", 0f, 300f)).AddComponent<Image>(),
			Make.Off(Make.UI(game, "imageAlertBoss", 0f, 300f)).AddComponent<Image>() };
		gm.imageMsgGood = Make.Off(Make.UI(game, "imageMsgGood")).AddComponent<Image>();
		gm.imageMsgNice = Make.Off(Make.UI(game, "imageMsgNice")).AddComponent<Image>();

		GameObject start = gm.startRoot = Make.UI(canvas, "startRoot");
		// The start button pulses through LsTweenTrigger in PingPong style. Its TweenScale goes to
		// 1.1 over 0.6 seconds and is left disabled; the from value is not set here.
		Button play = Make.Btn(start, gm, "ON_CLICK_START", 0f, -300f);
		Make.Label(play.gameObject, "label", "Start", 0f, 0f, 10001);
		LsTweenTrigger trigger = play.gameObject.AddComponent<LsTweenTrigger>();
		trigger.style = UITweener.Style.PingPong;
		TweenScale pulse = play.gameObject.AddComponent<TweenScale>();
		pulse.to = Vector3.one * 1.1f;
		pulse.duration = 0.6f;
		pulse.enabled = false;
		trigger.arrayTweener = new UITweener[] { pulse };
		Make.Btn(start, gm, "ON_CLICK_SETTING", -400f, -860f);
		gm.buttonLeaderboard = Make.Btn(start, gm, "ON_CLICK_LEADERBOARD", 0f, -860f);
		Make.Btn(start, gm, "ON_CLICK_SHARE", 400f, -860f);

		gm.promotionRoot = Make.UI(canvas, "promotionRoot");
		// Both promotion images share one spot under a root that starts inactive.
		gm.imagePromotion = Make.UI<RawImage>(gm.promotionRoot, "imagePromotion", 0f, 100f);
		gm.imagePromotionKor = Make.UI<RawImage>(gm.promotionRoot, "imagePromotionKor", 0f, 100f);
		Make.Btn(gm.promotionRoot, gm, "ON_CLICK_PROMOTION_GOTO", 0f, -300f);
		Make.Btn(gm.promotionRoot, gm, "ON_CLICK_PROMOTION_CLOSE", 300f, 500f);
		Make.Off(gm.promotionRoot);

		// The popup component sits on pauseRoot itself, and all four pause buttons call it rather
		// than the game master.
		N5UIPopupPause pause = Make.UI<N5UIPopupPause>(canvas, "pauseRoot");
		gm.pauseRoot = pause.gameObject;
		Make.Label(gm.pauseRoot, "title", "Pause", 0f, 300f, 10014);
		pause.textMusic = Make.Label(Make.Btn(gm.pauseRoot, pause, "ON_CLICK_MUSIC", 0f, 150f).gameObject, "textMusic", "");
		Make.Label(Make.Btn(gm.pauseRoot, pause, "ON_CLICK_CONTINUE", 0f, 0f).gameObject, "label", "Continue", 0f, 0f, 10015);
		Make.Label(Make.Btn(gm.pauseRoot, pause, "ON_CLICK_EXIT", 0f, -150f).gameObject, "label", "Exit", 0f, 0f, 10016);
		Make.Btn(gm.pauseRoot, pause, "ON_CLICK_CLOSE", 300f, 300f);
		Make.Off(gm.pauseRoot);

		N5UIPopupResult result = Make.UI<N5UIPopupResult>(canvas, "resultRoot");
		gm.resultRoot = result.gameObject;
		// The fixed labels sit 100 left of their values; restart and exit call the game master,
		// unlike the pause buttons.
		Make.Label(gm.resultRoot, "labelStage", "Stage", -100f, 200f, 10004);
		Make.Label(gm.resultRoot, "labelBest", "Best", -100f, 100f, 10005);
		result.textStage = Make.Label(gm.resultRoot, "textStage", "", 100f, 200f);
		result.textBest = Make.Label(gm.resultRoot, "textBest", "", 100f, 100f);
		result.objectNewRecord = Make.UI(gm.resultRoot, "objectNewRecord", 0f, 300f);
		Make.Label(result.objectNewRecord, "label", "New record", 0f, 0f, 10018);
		Make.Label(Make.Btn(gm.resultRoot, gm, "ON_CLICK_RESTART", -150f, -200f).gameObject, "label", "Restart", 0f, 0f, 10017);
		Make.Label(Make.Btn(gm.resultRoot, gm, "ON_CLICK_EXIT", 150f, -200f).gameObject, "label", "Exit", 0f, 0f, 10016);
		Make.Off(gm.resultRoot);

		gm.reviewRoot = Make.UI(canvas, "reviewRoot");
		// The review message is built empty; its text depends on table id 10026.
		Make.Label(gm.reviewRoot, "label", "", 0f, 100f, 10026);
		Make.Label(Make.Btn(gm.reviewRoot, gm, "ON_CLICK_REVIEW_GOTO", -150f, -150f).gameObject, "label", "Review", 0f, 0f, 10020);
		Make.Label(Make.Btn(gm.reviewRoot, gm, "ON_CLICK_REVIEW_NEXTTIME", 150f, -150f).gameObject, "label", "Next time", 0f, 0f, 10019);
		Make.Off(gm.reviewRoot);

		gm.canvasThunder = Make.UI(canvas, "canvasThunder");
		// Thunder can be bought with gold or through an ad, and the ad button's AD label is kept
		// on the game master.
		gm.buttonThunderByGold = Make.Btn(gm.canvasThunder, gm, "ON_CLICK_THUNDER_GOLD", -150f, 0f);
		gm.buttonThunderByAd = Make.Btn(gm.canvasThunder, gm, "ON_CLICK_THUNDER_AD", 150f, 0f);
		gm.textThunderByAd = Make.Label(gm.buttonThunderByAd.gameObject, "textThunderByAd", "AD");
		Make.Btn(gm.canvasThunder, gm, "ON_CLICK_THUNDER_CLOSE", 300f, 300f);
		Make.Off(gm.canvasThunder);

		gm.canvasSetting = Make.UI(canvas, "canvasSetting");
		Make.Label(gm.canvasSetting, "title", "Settings", 0f, 300f, 10006);
		gm.textSettingMusic = Make.Label(Make.Btn(gm.canvasSetting, gm, "ON_CLICK_SETTING_MUSIC", 0f, 150f).gameObject, "textSettingMusic", "");
		// textSettingMusic's parent is the music button, so this Music label sits on that button,
		// 200 left of the value text.
		Make.Label(gm.textSettingMusic.transform.parent.gameObject, "label", "Music", -200f, 0f, 10008);
		Make.Label(Make.Btn(gm.canvasSetting, gm, "ON_CLICK_SETTING_LANGUAGE", 0f, 0f).gameObject, "label", "Language", 0f, 0f, 10009);
		gm.buttonLogout = Make.Btn(gm.canvasSetting, gm, "ON_CLICK_SETTING_LOGOUT", 0f, -150f);
		Make.Label(gm.buttonLogout.gameObject, "label", "Logout", 0f, 0f, 10010);
		Make.Btn(gm.canvasSetting, gm, "ON_CLICK_SETTING_CLOSE", 0f, -300f);
		Make.Off(gm.canvasSetting);
		// The lobby's builder makes this panel with the game master as target, so language buttons
		// call N5GameMaster here.
		gm.canvasLanguage = LobbyScene.Language(canvas, gm);

		gm.canvasTip = Make.UI(canvas, "canvasTip");
		string[] tips = { "Drag on the field to aim.", "Release to fire your knights.", "Knights bounce off walls and monsters.",
			"Buy knights and upgrade them with gold.", "Watch an ad for extra gold." };
		// One inactive object is made per tip, in order: arrayTip[i] holds tip(i+1), whose label
		// gets table id 10028 + i, so the five tips use ids 10028 to 10032.
		gm.arrayTip = new GameObject[tips.Length];
		for (int i = 0; i < tips.Length; i++)
			Make.Label(gm.arrayTip[i] = Make.Off(Make.UI(gm.canvasTip, "tip" + (i + 1))), "label", tips[i], 0f, 0f, 10028 + i);
		Make.Label(Make.Btn(gm.canvasTip, gm, "ON_CLICK_TIP_CLOSE", 0f, -400f).gameObject, "label", "Close", 0f, 0f, 10021);
		Make.Off(gm.canvasTip);

		// CanvasPlay is a prefab, not a scene object: it is neither registered as a resource nor
		// deactivated, and its buttons call its own N5UIDialogPlay.
		gm.prefabCanvasPlay = EngineHost.Prefab("CanvasPlay", root => {
			N5UIDialogPlay dialog = root.AddComponent<N5UIDialogPlay>();
			dialog.buttonPlayImmediately = Make.Btn(root, dialog, "ON_CLICK_START_IMMEDIATELY", 0f, 100f);
			dialog.textPlay = Make.Label(dialog.buttonPlayImmediately.gameObject, "textPlay", "Play now", 0f, 0f, 10022);
			dialog.buttonPlayWithAd = Make.Btn(root, dialog, "ON_CLICK_START_WITH_AD", 0f, -100f);
			dialog.textPlayWithAd = Make.Label(dialog.buttonPlayWithAd.gameObject, "textPlayWithAd", "");
			Make.Btn(root, dialog, "ON_CLICK_CLOSE", 300f, 300f);
		});
	}

	/// A Spine effect played on one GUI event; its animation hides again after its length.
	static GameObject FxGui(GameObject parent, N5SkeletonAnimator.EVENT evt, float playTime = -1f)
	{
		// The object is named fx plus the event's enum name, such as fxGAIN_GOLD.
		N5SkeletonAnimator animator = Make.UI<N5SkeletonAnimator>(parent, "fx" + evt);
		animator.eventSelected = evt;
		animator.playTime = playTime;
		// The Spine child starts inactive, and its skeleton data is given one animation under the
		// name it plays.
		SkeletonAnimation spine = Make.Off(Make.UI(animator.gameObject, "spine")).AddComponent<SkeletonAnimation>();
		spine.AnimationName = "animation";
		spine.skeletonDataAsset = new SkeletonDataAsset().AddAnimation("animation", 1f);
		animator.arrayAnimation = new SkeletonAnimation[] { spine };
		return animator.gameObject;
	}
}

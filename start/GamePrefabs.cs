/*
 * Builds in code the Global prefab with its managers, the loading canvas, and the pooled prefabs
 * that are registered as resources under "Prefab/" plus their name. Build is the one entry point
 * and must run before either scene is built, since both scenes read the global and canvasLoading
 * fields. Inside Build, global is made first because the knight prefab reads maxLevelup from its
 * N5Config. The two guide-dot prefabs are made before PLAYER so its guide line can hold them.
 * Every prefab made through Resource, including those from the Monster and Effect helpers, is left
 * inactive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Global prefab, the loading canvas and the prefabs under Resources/Prefab.
/// </summary>
public static class GamePrefabs
{
	/// <summary>
	/// Set by Build. Each scene hands it to its N5SceneStarter, and PlayScene reads N5Config from
	/// it, so it is null until Build has run.
	/// </summary>
	public static GameObject global;
	/// <summary>
	/// The lobby gives this to N5Lobby as its prefabCanvasPlay.
	/// </summary>
	public static GameObject canvasLoading;

	public static void Build()
	{
		global = EngineHost.Prefab("01.Global", BuildGlobal);
		canvasLoading = EngineHost.Prefab("CanvasLoading", root => {
			Make.UI(root, "background").AddComponent<Image>();
			// The bar sits 600 units below the canvas centre and starts empty, with fillAmount 0.
			Image bar = Make.UI<Image>(root, "imageLoading", 0f, -600f);
			bar.fillAmount = 0f;
			root.AddComponent<N5Loading>().imageLoading = bar;
			Make.Label(root, "textLoading", "Loading...", 0f, -540f);
		});

		// The dot prefabs are not registered as resources; they reach the game only through the
		// guide line of PLAYER below.
		GameObject dot = EngineHost.Prefab("guide_dot", root => root.AddComponent<MeshRenderer>());
		GameObject dotEnd = EngineHost.Prefab("guide_dot_end", root => root.AddComponent<MeshRenderer>());
		Resource("PLAYER", root => {
			N5UnitPlayer player = root.AddComponent<N5UnitPlayer>();
			// arrowMark sits 1 above and 1 ahead of the player root, and retreatPoint 8 behind it;
			// the guide line shares arrowMark as its arrow.
			player.arrowMark = Make.Obj(root, "arrowMark", 0f, 1f, 1f).transform;
			player.retreatPoint = Make.Obj(root, "retreatPoint", 0f, 1f, -8f).transform;
			player.guideLine = Make.Add<N5GuideLine>(root, "guideLine");
			player.guideLine.transformArrow = player.arrowMark;
			player.guideLine.prefabDot = dot;
			player.guideLine.prefabDotEnd = dotEnd;
			// One material is both kept on the player and set as the line renderer's shared
			// material.
			player.lineMaterial = Make.Mat("line");
			player.lineRenderer = Make.Add<LineRenderer>(root, "lineRenderer");
			player.lineRenderer.sharedMaterial = player.lineMaterial;
			Make.Add<Animator>(root, "catapult").gameObject.AddComponent<MeshRenderer>();
		});

		// Read after global exists, so the value is whatever its N5Config holds. One texture is
		// made per level, named knight_lv1 up to knight_lvN, and a value of 0 leaves the array
		// empty.
		int maxLevel = global.GetComponent<N5Config>().maxLevelup;
		Resource("UNIT_01", root => {
			root.AddComponent<Rigidbody>().useGravity = false;
			root.AddComponent<SphereCollider>();
			GameObject model = Make.Obj(root, "knight");
			model.AddComponent<Animator>();
			SkinnedMeshRenderer body = model.AddComponent<SkinnedMeshRenderer>();
			body.sharedMaterial = Make.Mat("knight");
			N5UnitMyFoot unit = root.AddComponent<N5UnitMyFoot>();
			unit.skMeshBody = body;
			unit.fireSpeed = 30f;
			unit.fireDelay = 0.1f;
			unit.arrayLevelTexture = new Texture[maxLevel];
			for (int i = 0; i < maxLevel; i++)
				unit.arrayLevelTexture[i] = Make.Tex("knight_lv" + (i + 1));
		});

		// The four normal enemies differ only in their name suffix (MOB_01B, MOB_01G, MOB_01V,
		// MOB_01Y), and each takes one tile.
		foreach (string color in new[] { "B", "G", "V", "Y" })
			Monster<N5UnitEnemy01>("MOB_01" + color, N5UnitEnemyBase.Type.NORMAL, 1);
		Monster<N5UnitEnemyLeader>("MOB_02", N5UnitEnemyBase.Type.LEADER, 1);
		// The boss takes two tiles each way, which widens its collider and sets both sizeOfTileX
		// and sizeOfTileY to 2.
		Monster<N5UnitEnemyBoss>("MOB_BOSS", N5UnitEnemyBase.Type.BOSS, 2);

		Resource("SCORE_N", root => {
			N5UIFlyto fly = root.AddComponent<N5UIFlyto>();
			// One Text serves both components: the chained assignment sets textFly and textScore
			// to the same label.
			root.AddComponent<N5UIScore>().textScore = fly.textFly = Make.Label(root, "textScore", "");
		});
		Resource("ADD_GOLD", root => {
			root.AddComponent<Text>();
			// Both tweens are left disabled, so they do not run as soon as a pooled copy is
			// activated. Alpha goes from 1 to 0, while y goes from 40 below to 40 above.
			TweenAlpha alpha = root.AddComponent<TweenAlpha>();
			alpha.from = 1f;
			alpha.to = 0f;
			alpha.enabled = false;
			TweenPosition move = root.AddComponent<TweenPosition>();
			move.from = new Vector3(0f, -40f, 0f);
			move.to = new Vector3(0f, 40f, 0f);
			move.enabled = false;
			root.AddComponent<N5UIAddGold>();
		});
		Resource("AD_WATCH", root => {
			N5UIFlyto fly = root.AddComponent<N5UIFlyto>();
			fly.imageFly = Make.UI<Image>(root, "imageAd");
			fly.textFly = Make.Label(root, "textAd", "AD");
		});
		Resource("AD_DIGIT", root => {
			root.AddComponent<Text>().text = "+1";
			root.AddComponent<N5UIFlyup>();
		});
		Resource("tile_over", root => root.AddComponent<MeshRenderer>());
		// Each number becomes the effectDuration of that effect's CFX_AutoStopLoopedEffect.
		Effect("CFXM_Spell_Fire", 2.5f);
		Effect("CFXM_Hit_NormalMob", 0.4f);
		Effect("CFXM_Hit_Boss", 0.4f);
		Effect("CFX_ElectricGround", 1.5f);
	}

	static void BuildGlobal(GameObject root)
	{
		root.AddComponent<N5Config>();
		root.AddComponent<N5Application>();
		root.AddComponent<N5Data>();
		N5SceneManager sceneManager = root.AddComponent<N5SceneManager>();
		N5SoundManager sound = root.AddComponent<N5SoundManager>();
		// Sound-effect clips are one second long and music clips 120 seconds; Clips decides how
		// many of each there are.
		sound.arrayFx = Clips(typeof(SOUND_FX), 1);
		sound.arrayBGM = Clips(typeof(SOUND_BGM), 120);
		root.AddComponent<LsObjectPool>();
		root.AddComponent<LsAdHelper>();
		root.AddComponent<LsGPGS>();
		N5Inven inven = root.AddComponent<N5Inven>();
		// A new inventory starts with no gold and one owned unit.
		inven.goldDefault = 0;
		inven.haveUnitDefault = 1;
		// The fade image sits on a CanvasFade child of the Global prefab and starts black.
		sceneManager.imageFade = Make.UI<Image>(Make.UI(root, "CanvasFade"), "imageFade");
		sceneManager.imageFade.color = Color.black;
	}

	static AudioClip[] Clips(Type names, int seconds)
	{
		// Takes the names of the given enum and leaves out the last one, so a four-name enum
		// yields three clips named after the first three. An enum with no names would give a
		// length of -1, and creating the array throws.
		string[] all = Enum.GetNames(names);
		AudioClip[] clips = new AudioClip[all.Length - 1];
		for (int i = 0; i < clips.Length; i++)
			clips[i] = AudioClip.Create(all[i], 44100 * seconds, 1, 44100, false);
		return clips;
	}

	/// Pooled prefabs are kept inactive: a copy wakes when its user activates it in the scene.
	static void Resource(string name, Action<GameObject> fill)
	{
		GameObject prefab = EngineHost.Prefab(name, root => {
			// Deactivation comes after fill, so fill still works on an active root.
			fill(root);
			root.SetActive(false);
		});
		// MOB_BOSS, for example, is found as Prefab/MOB_BOSS.
		EngineHost.RegisterResource("Prefab/" + name, prefab);
	}

	static void Monster<T>(string name, N5UnitEnemyBase.Type type, int tiles) where T : N5UnitEnemyBase
	{
		Resource(name, root => {
			// Width and depth come from the tile count: one tile gives 4*1-1 = 3 units and two
			// tiles give 7, always one unit under the tiles' 4-unit span.
			float size = tiles * 4f - 1f;
			// A centre at y 1 with height 2 puts the bottom of the box on the root's y 0.
			Make.Box(root, new Vector3(0f, 1f, 0f), new Vector3(size, 2f, size));
			GameObject graphic = Make.Obj(root, "graphicRoot");
			Make.Obj(graphic, "model").AddComponent<Animator>().gameObject.AddComponent<SkinnedMeshRenderer>();
			// The hud stands 3 above the root and is scaled to 0.02, so a child placed 40 units
			// up, like textDamage, sits 0.8 world units higher.
			GameObject hud = Make.UI(root, "hud", 0f, 3f);
			hud.transform.localScale = Vector3.one * 0.02f;
			T mob = root.AddComponent<T>();
			mob.typeMob = type;
			mob.sizeOfTileX = mob.sizeOfTileY = tiles;
			mob.graphicRoot = graphic;
			mob.imageHP = Make.UI<Image>(hud, "imageHP");
			mob.textHP = Make.Label(hud, "textHP", "");
			mob.textDamage = Make.Label(hud, "textDamage", "", 0f, 40f);
			GameObject fx = Make.Obj(root, "fxThunder");
			// With playOnAwake off, the thunder particles do not start when a pooled copy wakes.
			fx.AddComponent<ParticleSystem>().playOnAwake = false;
			fx.AddComponent<N5FxControl>().typeEffect = N5FxControl.Type.THUNDER;
		});
	}

	static void Effect(string name, float duration)
	{
		Resource(name, root => root.AddComponent<CFX_AutoStopLoopedEffect>().effectDuration = duration);
	}
}

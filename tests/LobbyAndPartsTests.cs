/*
 * Drives the game through GameSession's text console (wait, click, back) and checks the scene
 * objects, singletons, PlayerPrefs and printed log lines that result. Each test opens its own
 * session in a using block, so Dispose asserts that no exception was counted and deletes the save
 * folder. Tests that open a second session on first.saveFolder check what survives a restart,
 * because a new session resets the engine but reads the same save. The Lobby helpers build command
 * strings and inactive objects that several test classes share.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Small helpers that every test class in this file uses.
/// </summary>
static class Lobby
{
	/// <summary>
	/// Each read looks the Canvas up again, so after a scene reload it gives the new lobby's
	/// component rather than one held from before.
	/// </summary>
	public static N5Lobby Script { get { return EngineHost.Find("Canvas").GetComponent<N5Lobby>(); } }

	/// <summary>
	/// The invariant culture keeps the decimal point as "." whatever the machine's culture, so
	/// "wait 0.5" is never written as "wait 0,5".
	/// </summary>
	public static string Wait(float seconds)
	{
		return "wait " + seconds.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Reads the Text of the child named "label" under the named button object.
	/// </summary>
	public static Text Label(string button)
	{
		return EngineHost.Find(button).transform.Find("label").GetComponent<Text>();
	}

	/// A new object, inactive until its components are set.
	public static GameObject Off(string name)
	{
		// Components added while it is inactive get their fields set before activation, because
		// Unity defers Awake and OnEnable until the object becomes active.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}
}

public class LobbyTests
{
	/// <summary>
	/// The test reads the same screen at two moments: 0.5 s after boot, and again at 1.1 s.
	/// </summary>
	[Fact]
	public void BootMakesOneGlobalHidesBestAtStageOneAndSignsInAfterOneSecond()
	{
		using (var game = new GameSession())
		{
			// Do returns only what was printed since the previous Do, so this text covers the
			// first half second alone.
			string early = game.Do("wait 0.5");
			N5Lobby lobby = Lobby.Script;
			Assert.Equal("S0_Lobby", EngineHost.ActiveScene);
			Assert.Single(EngineHost.AllLive(), go => go.name == "01.Global");
			Assert.Null(EngineHost.Find("SceneStarter"));
			Assert.False(lobby.bestRecord.activeSelf);
			Assert.False(lobby.buttonLeaderboard.interactable || lobby.buttonAchievement.interactable);
			Assert.DoesNotContain("[ads] banner shown", early);
			// After 0.6 s more (1.1 s in all), sign-in has been requested, the banner is shown and
			// both social buttons have become interactable.
			string later = game.Do("wait 0.6");
			Assert.Contains("[log] - request sign in...", later);
			Assert.Contains("[ads] banner shown", later);
			Assert.True(lobby.buttonLeaderboard.interactable && lobby.buttonAchievement.interactable);
		}
	}

	/// <summary>
	/// The first session writes the save; the inner session starts from the same folder and reads
	/// it at boot.
	/// </summary>
	[Fact]
	public void SavedBestShowsMaxStage_ReloadKeepsOneGlobal_ClearPrefWipesSave()
	{
		using (var first = new GameSession())
		{
			// Four stages past the start stage, so the best record must be shown; with a start
			// stage of 1 the label would read "Max Stage : 5".
			int best = N5Config.Static.startStage + 4;
			N5Application.Static.saveData.maxStage = best;
			N5Application.Static.SaveGame();
			using (var game = new GameSession("S0_Lobby", first.saveFolder))
			{
				game.Do("wait 0.1");
				Assert.True(Lobby.Script.bestRecord.activeSelf);
				Assert.Equal("Max Stage : " + best, Lobby.Script.textMaxStage.text);
				// Reloading the lobby must not add a second "01.Global" object.
				EngineHost.LoadScene("S0_Lobby");
				game.Do("wait 0.1");
				Assert.Single(EngineHost.AllLive(), go => go.name == "01.Global");
				// A starter is set up inactive and then activated. Its clearPlayerPref flag is
				// expected to delete SAVE_DATA, and its global prefab must not be created again,
				// because one already exists.
				N5SceneStarter starter = Lobby.Off("starter").AddComponent<N5SceneStarter>();
				starter.clearPlayerPref = true;
				starter.prefabGlobal = GamePrefabs.global;
				starter.gameObject.SetActive(true);
				game.Do("wait 0.1");
				Assert.False(PlayerPrefs.HasKey("SAVE_DATA"));
				Assert.Single(EngineHost.AllLive(), go => go.name == "01.Global");
			}
		}
	}

	/// <summary>
	/// Each panel's close action stacks, so back closes the newest panel first and quits only when
	/// none is open.
	/// </summary>
	[Fact]
	public void SettingsToggleMusicLogOutAndBackClosesNewestPanelThenQuits()
	{
		using (var game = new GameSession())
		{
			game.Do("wait 1.5", "click ON_CLICK_PROMOTION_CLOSE");
			N5Lobby lobby = Lobby.Script;
			// A playing BGM is needed so that the music switch has a track to pause and unpause.
			LsEventListener.Broadcast("EVENT_PLAY_SOUND_BGM", SOUND_BGM.BGM_1);
			game.Do("click ON_CLICK_SETTING");
			Assert.True(lobby.canvasSetting.activeSelf);
			Assert.Equal("Muisc On", lobby.textSettingMusic.text);
			Assert.Contains("[audio] pause BGM_1", game.Do("click ON_CLICK_SETTING_MUSIC"));
			Assert.Equal("Music Off", lobby.textSettingMusic.text);
			// The default passed to GetInt is the opposite of the expected value, so a missing key
			// fails the assert as well.
			Assert.Equal(0, PlayerPrefs.GetInt("ENABLE_MUSIC", 1));
			Assert.Contains("[audio] unpause BGM_1", game.Do("click ON_CLICK_SETTING_MUSIC"));
			Assert.Equal(1, PlayerPrefs.GetInt("ENABLE_MUSIC", 0));
			Assert.Contains("[social] signed out", game.Do("click ON_CLICK_SETTING_LOGOUT"));
			Assert.False(LsGPGS.Static.isLogined);
			// While signed out, a second logout prints no [social] line.
			Assert.DoesNotContain("[social]", game.Do("click ON_CLICK_SETTING_LOGOUT"));
			game.Do("click ON_CLICK_SETTING_LANGUAGE");
			Assert.True(lobby.canvasLanguage.activeSelf);
			game.Do("click ON_CLICK_LANGUAGE_CLOSE", "click ON_CLICK_SETTING_CLOSE");
			Assert.False(lobby.canvasLanguage.activeSelf || lobby.canvasSetting.activeSelf);

			// With settings and language open, back closes only the language panel; the next back
			// closes settings without quitting.
			game.Do("click ON_CLICK_SETTING", "click ON_CLICK_SETTING_LANGUAGE", "back");
			Assert.False(lobby.canvasLanguage.activeSelf);
			Assert.True(lobby.canvasSetting.activeSelf);
			Assert.DoesNotContain("[quit]", game.Do("back"));
			Assert.False(lobby.canvasSetting.activeSelf);
			Assert.Contains("[quit]", game.Do("back"));
		}
	}

	/// <summary>
	/// The promotion opens by 1.5 s with its downloaded texture set.
	/// </summary>
	[Fact]
	public void PromotionShowsDownloadedBannerAndOpensConfiguredMarketUrl()
	{
		using (var game = new GameSession())
		{
			N5Lobby lobby = Lobby.Script;
			Assert.False(lobby.canvasPromotion.activeSelf);
			game.Do("wait 1.5");
			// The expected URL is read from the config.json in streaming assets, so the test
			// follows that file.
			string file = Path.Combine(Application.streamingAssetsPath, "config.json");
			N5DataConfig shipped = JsonUtility.FromJson<N5DataConfig>(File.ReadAllText(file));
			Assert.True(lobby.canvasPromotion.activeSelf);
			Assert.NotNull(lobby.rawIamgePromotion.texture);
			Assert.Contains("[url] " + shipped.promotionMarketURL, game.Do("click ON_CLICK_PROMOTION_GOTO"));
			game.Do("click ON_CLICK_PROMOTION_CLOSE");
			Assert.False(lobby.canvasPromotion.activeSelf);
			// With the promotion closed and nothing else open, back quits.
			Assert.Contains("[quit]", game.Do("back"));
		}
	}

	/// <summary>
	/// At 0.5 s sign-in has not happened yet, so the console refuses the leaderboard click because
	/// the button is not interactable.
	/// </summary>
	[Fact]
	public void ShareLinkSendsIntent_ShareImageNeedsPermission_SocialOnlyWhileSignedIn()
	{
		using (var game = new GameSession())
		{
			Assert.Contains("no active, interactable button", game.Do("wait 0.5", "click ON_CLICK_LEADERBOARD"));
			// One more second puts the session past the sign-in at about 1 s.
			string link = game.Do("wait 1", "click ON_CLICK_SHARE_LINK");
			Assert.Contains("[intent] {android.intent.action.CHOOSER", link);
			Assert.Contains("android.intent.action.SEND text/plain", link);

			// The first share-image click only asks for storage permission; the second, with
			// permission now given, shares the screen image and asks nothing.
			string first = game.Do("click ON_CLICK_SHARE_IMAGE", "wait 0.1");
			Assert.Contains("[share] storage permission asked", first);
			Assert.DoesNotContain("[share] screen image", first);
			string second = game.Do("click ON_CLICK_SHARE_IMAGE", "wait 0.1");
			Assert.Contains("[share] screen image", second);
			Assert.DoesNotContain("permission", second);

			Assert.Contains("[social] leaderboard", game.Do("click ON_CLICK_LEADERBOARD"));
			Assert.Contains("[social] achievements", game.Do("click ON_CLICK_ACHIEVEMENT"));
			game.Do("click ON_CLICK_SETTING", "click ON_CLICK_SETTING_LOGOUT");
			// After logout, both social buttons print nothing.
			Assert.DoesNotContain("[social]", game.Do("click ON_CLICK_LEADERBOARD", "click ON_CLICK_ACHIEVEMENT"));
		}
	}

	/// <summary>
	/// The test counts seconds since Play, to check when the switch from the lobby to S2_Play
	/// happens.
	/// </summary>
	[Fact]
	public void PlayFillsLoadingBarThenFadesOutAndOpensPlaySceneFadingIn()
	{
		using (var game = new GameSession())
		{
			game.Do("wait 1.5", "click ON_CLICK_PROMOTION_CLOSE", "click ON_CLICK_PLAY");
			Image bar = EngineHost.Find("CanvasLoading(Clone)").GetComponent<N5Loading>().imageLoading;
			Image fade = N5SceneManager.Static.imageFade;
			float timeFade = N5SceneManager.Static.timeFade;
			// At 1.4 s the scene is still the lobby and the bar is at least half full but not
			// complete.
			game.Do("wait 1.4");
			Assert.Equal("S0_Lobby", EngineHost.ActiveScene);
			Assert.InRange(bar.fillAmount, 0.5f, 0.99f);
			// Steps about one 60 Hz frame at a time, for at most 5 s, while the lobby is still
			// active. It records the last bar fill seen in the lobby and the darkest fade alpha,
			// counting a disabled fade image as 0.
			float darkest = 0f, fill = 0f, seconds = 1.4f;
			while (EngineHost.ActiveScene == "S0_Lobby" && seconds < 5f)
			{
				// Read before the wait, so after the loop fill holds the value from the last frame
				// spent in the lobby, which must be 1.
				fill = bar.fillAmount;
				darkest = Mathf.Max(darkest, fade.enabled ? fade.color.a : 0f);
				game.Do("wait 0.0167");
				seconds += 1f / 60f;
			}
			Assert.Equal("S2_Play", EngineHost.ActiveScene);
			Assert.Equal(1f, fill);
			Assert.True(darkest > 0.99f);
			// The switch must come between 1.5 s and 2.7 s past the fade time; with a timeFade of
			// 0.5 that is 2.0 s to 3.2 s after Play.
			Assert.InRange(seconds, 1.5f + timeFade, 2.5f + timeFade + 0.2f);
			Assert.True(fade.enabled && fade.color.a > 0.9f);
			// The new scene starts almost opaque, and its fade-in must end within timeFade plus a
			// small margin, when the image is disabled.
			game.Do(Lobby.Wait(timeFade + 0.05f));
			Assert.False(fade.enabled);
		}
	}
}

public class ScenePartsTests
{
	/// <summary>
	/// With timeScale 0 the fades still advance, so they must be driven by real time rather than
	/// scaled time.
	/// </summary>
	[Fact]
	public void FadesRunOnRealTimeOverTimeFadeEvenWithTimeStopped()
	{
		using (var game = new GameSession())
		{
			N5SceneManager manager = N5SceneManager.Static;
			Image fade = manager.imageFade;
			float t = manager.timeFade;
			// At 0.05 s the opening fade is running and its image is sized to the screen.
			game.Do("wait 0.05");
			Assert.True(fade.enabled);
			Assert.Equal(new Vector2(Screen.width, Screen.height), fade.GetComponent<RectTransform>().sizeDelta);
			game.Do(Lobby.Wait(t));
			Assert.False(fade.enabled);
			Time.timeScale = 0f;
			manager.Fadeout();
			game.Do(Lobby.Wait(t / 2f));
			// Halfway through timeFade the alpha must be near 0.5, which fits a linear fade.
			Assert.InRange(fade.color.a, 0.45f, 0.55f);
			game.Do(Lobby.Wait(t));
			Assert.True(fade.enabled && fade.color.a > 0.99f);
			manager.Fadein();
			game.Do(Lobby.Wait(t / 2f));
			Assert.InRange(fade.color.a, 0.45f, 0.55f);
			game.Do(Lobby.Wait(t));
			Assert.False(fade.enabled);
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// The back key calls the newest registered close action and pops nothing; an action stays
	/// until it is unregistered.
	/// </summary>
	[Fact]
	public void BackKeyRunsNewestCloseActionUntilItUnregisters_EmptyStackQuits()
	{
		using (var game = new GameSession())
		{
			// Closing the promotion first leaves none of its close actions on the stack.
			game.Do("wait 1.5", "click ON_CLICK_PROMOTION_CLOSE");
			var calls = new List<string>();
			System.Action a = () => calls.Add("a"), b = () => calls.Add("b");
			N5SceneManager manager = N5SceneManager.Static;
			manager.RegisterClose(a);
			manager.RegisterClose(b);
			// Registering a again does not put it above b, since the next two backs both call b.
			manager.RegisterClose(a);
			game.Do("back", "back");
			Assert.Equal(new[] { "b", "b" }, calls);
			// b never unregisters itself, so every back repeats it until this call.
			manager.UnregisterClose(b);
			game.Do("back");
			Assert.Equal(new[] { "b", "b", "a" }, calls);
			// A second unregister of the same action is a no-op.
			manager.UnregisterClose(a);
			manager.UnregisterClose(a);
			// With the stack empty, back quits, and calls stays at 3, so no action ran on that
			// press.
			Assert.Contains("[quit]", game.Do("back"));
			Assert.Equal(3, calls.Count);
		}
	}

	[Fact]
	public void SoundEventsPlayAndStopTracksAndMusicSwitchPausesAndIsSaved()
	{
		using (var game = new GameSession())
		{
			game.Do("wait 0.1");
			LsEventListener.Broadcast("EVENT_PLAY_SOUND_BGM", SOUND_BGM.BGM_1);
			LsEventListener.Broadcast("EVENT_PLAY_SOUND_FX", SOUND_FX.HIT);
			// Do with no commands just collects the lines that the broadcasts printed at once.
			string played = game.Do();
			Assert.Contains("[audio] play BGM_1", played);
			Assert.Contains("[audio] play HIT", played);
			N5SoundManager.Static.EnableMusic(false);
			Assert.Contains("[audio] pause BGM_1", game.Do());
			Assert.False(N5SoundManager.Static.IsEnableMusic());
			Assert.Equal(0, PlayerPrefs.GetInt("ENABLE_MUSIC", 1));
			N5SoundManager.Static.EnableMusic(true);
			Assert.Contains("[audio] unpause BGM_1", game.Do());
			Assert.Equal(1, PlayerPrefs.GetInt("ENABLE_MUSIC", 0));
			LsEventListener.Broadcast("EVENT_STOP_SOUND_BGM", SOUND_BGM.BGM_1);
			Assert.Contains("[audio] stop BGM_1", game.Do());
		}
	}

	/// <summary>
	/// Replaying an effect that is still playing stops and restarts it, which prints two lines.
	/// </summary>
	[Fact]
	public void SoundEffectReplayRestartsIt_OutOfRangeSoundsAreIgnored()
	{
		using (var game = new GameSession())
		{
			game.Do("wait 0.1");
			LsEventListener.Broadcast("EVENT_PLAY_SOUND_FX", SOUND_FX.COIN_GET);
			game.Do();
			LsEventListener.Broadcast("EVENT_PLAY_SOUND_FX", SOUND_FX.COIN_GET);
			string again = game.Do();
			Assert.Matches(@"stop COIN_GET\s+\[audio\] play COIN_GET", again);
			// MAX and -1 lie outside the played range, and none of these four broadcasts may print
			// an [audio] line.
			LsEventListener.Broadcast("EVENT_PLAY_SOUND_FX", SOUND_FX.MAX);
			LsEventListener.Broadcast("EVENT_PLAY_SOUND_FX", (SOUND_FX)(-1));
			LsEventListener.Broadcast("EVENT_PLAY_SOUND_BGM", SOUND_BGM.MAX);
			LsEventListener.Broadcast("EVENT_STOP_SOUND_BGM", SOUND_BGM.MAX);
			Assert.DoesNotContain("[audio]", game.Do());
		}
	}
}

public class PoolTests
{
	/// <summary>
	/// Checks the copies the pool preloads under each root named after its prefab, and how Take and
	/// Return use them.
	/// </summary>
	[Fact]
	public void PoolLoadsPrefabsParksCopiesAndTakesReturnsClearsAndRefreshes()
	{
		using (var game = new GameSession())
		{
			LsObjectPool pool = LsObjectPool.Static;
			Assert.Equal(1 + 100, EngineHost.Find("UNIT_01").transform.childCount);
			Assert.Equal(1 + 5, EngineHost.Find("MOB_02").transform.childCount);
			Transform tiles = EngineHost.Find("tile_over").transform;
			Assert.Equal(1, tiles.childCount);
			Assert.True(pool.IsTherePrefab("UNIT_01"));
			Assert.False(pool.IsTherePrefab("UNIT_02"));

			// tile_over holds one child, and two takes give two different copies, so the second
			// take builds a new one. Both stay inactive under the tile_over root.
			GameObject a = pool.Take("tile_over"), b = pool.Take("tile_over");
			Assert.NotSame(a, b);
			Assert.Equal(2, tiles.childCount);
			Assert.False(a.activeSelf || b.activeSelf);
			Assert.Same(tiles, b.transform.parent);
			a.SetActive(true);
			b.SetActive(true);
			pool.Return(a);
			pool.Return(b, "tile_over");
			Assert.False(a.activeSelf || b.activeSelf);
			// Returned objects come back from Take in the order they were returned, a and then b.
			Assert.Same(a, pool.Take("tile_over"));
			Assert.Same(b, pool.Take("tile_over"));

			// The wait lets the deferred destruction of the cleared root finish; a later Take then
			// rebuilds a root named MOB_BOSS.
			pool.Clear("MOB_BOSS");
			game.Do("wait 0.02");
			Assert.Null(EngineHost.Find("MOB_BOSS"));
			Assert.Equal("MOB_BOSS", pool.Take("MOB_BOSS").transform.parent.name);

			// A prefab registered after boot is not known to the pool until RefreshPrefab loads
			// the resources again.
			GameObject extra = EngineHost.Prefab("FX_EXTRA", root => root.SetActive(false));
			EngineHost.RegisterResource("Prefab/FX_EXTRA", extra);
			Assert.False(pool.IsTherePrefab("FX_EXTRA"));
			pool.RefreshPrefab();
			Assert.True(pool.IsTherePrefab("FX_EXTRA"));
			GameObject copy = pool.Take("FX_EXTRA");
			Assert.Equal("FX_EXTRA(Clone)", copy.name);
			Assert.Equal("FX_EXTRA", copy.transform.parent.name);
		}
	}

	/// <summary>
	/// Returning one object three times parks it once: the first take gets it back, and the second
	/// take gets another copy.
	/// </summary>
	[Fact]
	public void DoubleReturnParksOnce_ObjectsNotTakenAreIgnored()
	{
		using (var game = new GameSession())
		{
			LsObjectPool pool = LsObjectPool.Static;
			GameObject a = pool.Take("tile_over");
			a.SetActive(true);
			pool.Return(a);
			pool.Return(a, "tile_over");
			pool.Return(a);
			Assert.Same(a, pool.Take("tile_over"));
			Assert.NotSame(a, pool.Take("tile_over"));

			// The pool did not make this object, so Return leaves it active and without a parent.
			GameObject stranger = new GameObject("stranger");
			pool.Return(stranger);
			Assert.True(stranger.activeSelf);
			Assert.Null(stranger.transform.parent);
			game.Do("wait 0.02");
		}
	}
}

public class EffectsTests
{
	/// <summary>
	/// The data holds "other" at three times the length, so the timing checks pass only if the
	/// skeleton uses the length of the clip named by AnimationName.
	/// </summary>
	static SkeletonAnimation Spine(GameObject parent, float duration)
	{
		GameObject go = Lobby.Off("spine");
		go.transform.SetParent(parent.transform, false);
		SkeletonAnimation spine = go.AddComponent<SkeletonAnimation>();
		spine.AnimationName = "animation";
		spine.skeletonDataAsset = new SkeletonDataAsset().AddAnimation("other", duration * 3f).AddAnimation("animation", duration);
		return spine;
	}

	/// <summary>
	/// Builds the effect inactive, sets its event and child skeletons, then activates it.
	/// </summary>
	static N5SkeletonAnimator Animator(N5SkeletonAnimator.EVENT evt, params float[] durations)
	{
		N5SkeletonAnimator fx = Lobby.Off("fx").AddComponent<N5SkeletonAnimator>();
		fx.eventSelected = evt;
		fx.arrayAnimation = durations.Select(d => Spine(fx.gameObject, d)).ToArray();
		fx.gameObject.SetActive(true);
		return fx;
	}

	/// <summary>
	/// True only when every skeleton's activeSelf equals shown.
	/// </summary>
	static bool Shown(N5SkeletonAnimator fx, bool shown = true)
	{
		return fx.arrayAnimation.All(s => s.gameObject.activeSelf == shown);
	}

	/// <summary>
	/// Without playTime, the effect lasts as long as its longest skeleton.
	/// </summary>
	[Fact]
	public void SkeletonPlaysLongestOrPlayTime_LoopedEffectAutoStops_TextFromTable()
	{
		using (var game = new GameSession())
		{
			var evt = N5SkeletonAnimator.EVENT.LEVEL_UP;
			N5SkeletonAnimator fx = Animator(evt, 0.5f, 1.5f);
			// A broadcast for another event leaves this effect hidden.
			LsEventListener.Broadcast("EVENT_FXGUI_PLAY", N5SkeletonAnimator.EVENT.GAIN_GOLD);
			Assert.True(Shown(fx, false));
			LsEventListener.Broadcast("EVENT_FXGUI_PLAY", evt);
			// Durations 0.5 and 1.5 give 1.5 s, so the effect is still shown at 1.4 s and hidden
			// by 1.6 s.
			game.Do("wait 1.4");
			Assert.True(Shown(fx));
			game.Do("wait 0.2");
			Assert.True(Shown(fx, false));
			// A set playTime wins over the clip length: the effect is shown at 0.25 s and hidden
			// by 0.35 s.
			fx.playTime = 0.3f;
			LsEventListener.Broadcast("EVENT_FXGUI_PLAY", evt);
			game.Do("wait 0.25");
			Assert.True(Shown(fx));
			game.Do("wait 0.1");
			Assert.True(Shown(fx, false));
			// A stop straight after a play hides the effect without waiting a frame.
			LsEventListener.Broadcast("EVENT_FXGUI_PLAY", evt);
			LsEventListener.Broadcast("EVENT_FXGUI_STOP", evt);
			Assert.True(Shown(fx, false));

			// The pooled fire effect stops itself after effectDuration, which also disables the
			// added translate component.
			GameObject fire = LsObjectPool.Static.Take("CFXM_Spell_Fire");
			CFX_Demo_Translate move = fire.AddComponent<CFX_Demo_Translate>();
			float duration = fire.GetComponent<CFX_AutoStopLoopedEffect>().effectDuration;
			fire.SetActive(true);
			game.Do(Lobby.Wait(duration - 0.1f));
			Assert.True(fire.GetComponent<ParticleSystem>().isPlaying && move.enabled);
			Assert.Contains("[fx] stop CFXM_Spell_Fire", game.Do("wait 0.2"));
			Assert.False(fire.GetComponent<ParticleSystem>().isPlaying || move.enabled);
			LsObjectPool.Static.Return(fire);
			Assert.Same(fire, LsObjectPool.Static.Take("CFXM_Spell_Fire"));
			// After a return and a new take, the same object plays again for a full duration, so
			// the timer restarts when it is enabled.
			fire.SetActive(true);
			game.Do(Lobby.Wait(duration - 0.1f));
			Assert.True(fire.GetComponent<ParticleSystem>().isPlaying);

			// The label made with table id 10006 takes its text from the string table after a
			// frame. The label given N5UITextFromTable with no id set by this test keeps "?".
			Text fromTable = Make.Label(null, "fromTable", "?", 0f, 0f, 10006), kept = Make.Label(null, "kept", "?");
			kept.gameObject.AddComponent<N5UITextFromTable>();
			game.Do("wait 0.02");
			Assert.Equal(N5Data.Static.GetString(10006), fromTable.text);
			Assert.Equal("?", kept.text);
		}
	}

	/// <summary>
	/// A reserved play runs only when that very event is reserved, and it uses up the reservation.
	/// </summary>
	[Fact]
	public void SkeletonPlaysReservedOnlyOnceReserved_StopKeepsReservation()
	{
		using (var game = new GameSession())
		{
			var evt = N5SkeletonAnimator.EVENT.NEW_RECORD;
			N5SkeletonAnimator fx = Animator(evt, 0.5f);
			// Nothing is reserved yet, so nothing plays.
			LsEventListener.Broadcast("EVENT_FXGUI_PLAY_RESERVED", evt);
			Assert.True(Shown(fx, false));
			// A reservation for another event does not count.
			LsEventListener.Broadcast("EVENT_FXGUI_RESERVE", N5SkeletonAnimator.EVENT.NEW_RECORD_RESULT);
			LsEventListener.Broadcast("EVENT_FXGUI_PLAY_RESERVED", evt);
			Assert.True(Shown(fx, false));
			// The stop between reserve and play leaves the reservation in place.
			LsEventListener.Broadcast("EVENT_FXGUI_RESERVE", evt);
			LsEventListener.Broadcast("EVENT_FXGUI_STOP", evt);
			LsEventListener.Broadcast("EVENT_FXGUI_PLAY_RESERVED", evt);
			Assert.True(Shown(fx));
			game.Do("wait 0.6");
			Assert.True(Shown(fx, false));
			// The reservation was used by the play before, so this one plays nothing.
			LsEventListener.Broadcast("EVENT_FXGUI_PLAY_RESERVED", evt);
			Assert.True(Shown(fx, false));
		}
	}

	/// <summary>
	/// ON_ENABLE plays on the first activation and on every later one, ON_START only on the first,
	/// and END on neither.
	/// </summary>
	[Theory]
	[InlineData(LsTweenTrigger.Trigger.ON_ENABLE, true, true)]
	[InlineData(LsTweenTrigger.Trigger.ON_START, true, false)]
	[InlineData(LsTweenTrigger.Trigger.END, false, false)]
	public void TweenTriggerPlaysOnItsMomentOnly(LsTweenTrigger.Trigger when, bool playsFirst, bool playsOnReenable)
	{
		using (var game = new GameSession())
		{
			GameObject go = Lobby.Off("tweened");
			TweenScale tween = go.AddComponent<TweenScale>();
			tween.to = Vector3.one * 2f;
			tween.duration = 0.2f;
			// Disabled so that only the trigger can start the tween.
			tween.enabled = false;
			LsTweenTrigger trigger = go.AddComponent<LsTweenTrigger>();
			trigger.trigger = when;
			trigger.style = UITweener.Style.Once;
			trigger.arrayTweener = new UITweener[] { tween };
			go.SetActive(true);
			game.Do("wait 0.1");
			Assert.Equal(playsFirst, tween.enabled);
			game.Do("wait 0.2");
			// By 0.3 s the 0.2 s tween has ended, so the scale is at its end value if it played
			// and at from if it did not.
			Assert.Equal(playsFirst ? tween.to : tween.from, go.transform.localScale);
			go.SetActive(false);
			go.SetActive(true);
			game.Do("wait 0.05");
			Assert.Equal(playsOnReenable, tween.enabled);
		}
	}
}

public class PersistenceTests
{
	/// <summary>
	/// The first session finishes one run at stage 3 and level 2, turns music off and selects
	/// Korean. The second session, on the same save folder, must read all of it back.
	/// </summary>
	[Fact]
	public void TipsRunCountLanguageAndMusicSurviveARestart()
	{
		using (var first = new GameSession())
		{
			first.ToPlayIdle();
			first.StartRun();
			LsEventListener.Broadcast("EVENT_NEXT_STAGE", 3);
			N5Inven.Static.myLevel = 2;
			LsEventListener.Broadcast("EVENT_END_OF_GAME");
			// Waits out the results screen, exits to the lobby, changes music and language, and
			// then waits for the scene to settle.
			first.Do("wait 4.5", "click ON_CLICK_EXIT", "wait 1", "click ON_CLICK_SETTING", "click ON_CLICK_SETTING_MUSIC", "click ON_CLICK_SETTING_LANGUAGE", "click ON_CLICK_LANGUAGE_SELECT KOREAN", "wait 3.5");
			using (var game = new GameSession("S0_Lobby", first.saveFolder))
			{
				game.Do("wait 0.1");
				Assert.True(N5Application.Static.IsDoneTip());
				// One finished run is counted as a playTime of 1.
				Assert.Equal(1, N5Application.Static.saveData.playTime);
				Assert.Equal(3, N5Application.Static.saveData.maxStage);
				Assert.Equal(2, N5Application.Static.saveData.maxLevel);
				Assert.Equal(SystemLanguage.Korean, N5Data.Static.languageSelected);
				Assert.False(N5SoundManager.Static.IsEnableMusic());
				Assert.Equal(N5Data.Static.GetString(10001), Lobby.Label("ON_CLICK_PLAY").text);
				// Guards against the table giving back the English label, which would also equal
				// GetString.
				Assert.NotEqual("Start", Lobby.Label("ON_CLICK_PLAY").text);
			}
		}
	}
}

public class DispatchTests
{
	/// <summary>
	/// Each step's coroutine is the method named after the step plus "_STATE".
	/// </summary>
	public class StateProbe : LsState<StateProbe.Step>
	{
		public enum Step { FIRST, SECOND }
		public string log = "";
		/// <summary>
		/// The yield leaves "f" for the next frame, so the test can see where the coroutine
		/// stopped.
		/// </summary>
		IEnumerator FIRST_STATE() { log += "F"; yield return null; log += "f"; }
		IEnumerator SECOND_STATE() { log += "S"; yield break; }
	}

	/// <summary>
	/// The method name matches the broadcast event, and Broadcast calls it with its arguments, for
	/// example 3 and "x" giving "3x".
	/// </summary>
	public class Ear : MonoBehaviour
	{
		public List<string> heard = new List<string>();
		void EVENT_TEST_PROBE(int number, string word) { heard.Add(number + word); }
	}

	/// <summary>
	/// Checks that a handler declared on a base class is found for a subclass.
	/// </summary>
	public class ChildEar : Ear { }

	[Fact]
	public void StateHandOverStartsTheStateCoroutineOnlyOnNextStateOrGoto()
	{
		using (var game = new GameSession())
		{
			StateProbe probe = new GameObject("probe").AddComponent<StateProbe>();
			// SetNextState only records the state; no coroutine runs yet.
			probe.SetNextState(StateProbe.Step.SECOND);
			Assert.Equal(StateProbe.Step.SECOND, probe.GetState());
			Assert.Equal("", probe.log);
			// NextState starts the recorded state's coroutine at once, and SECOND runs to its end.
			probe.NextState();
			Assert.Equal("S", probe.log);
			// Goto sets the state and runs FIRST up to its first yield.
			probe.Goto(StateProbe.Step.FIRST);
			Assert.Equal(StateProbe.Step.FIRST, probe.GetState());
			Assert.Equal("SF", probe.log);
			// One frame later FIRST resumes after its yield.
			game.Do("wait 0.02");
			Assert.Equal("SFf", probe.log);
		}
	}

	/// <summary>
	/// active is added twice but hears the event once. Inactive and subclass listeners hear it;
	/// destroyed and removed ones do not.
	/// </summary>
	[Fact]
	public void BroadcastCallsListenersOnceWithArgsInactiveTooNotDestroyedOrRemoved()
	{
		using (var game = new GameSession())
		{
			Ear active = new GameObject("active").AddComponent<Ear>();
			Ear inactive = Lobby.Off("inactive").AddComponent<Ear>();
			Ear destroyed = new GameObject("destroyed").AddComponent<Ear>();
			Ear child = new GameObject("child").AddComponent<ChildEar>();
			Ear removed = new GameObject("removed").AddComponent<Ear>();
			foreach (Ear ear in new[] { active, active, inactive, destroyed, child, removed })
				LsEventListener.AddListener("EVENT_TEST_PROBE", ear);
			LsEventListener.RemoveListener(removed);
			Object.Destroy(destroyed.gameObject);
			// The wait lets the deferred Destroy of "destroyed" take effect before the broadcast.
			game.Do("wait 0.02");
			LsEventListener.Broadcast("EVENT_TEST_PROBE", 3, "x");
			foreach (Ear ear in new[] { active, inactive, child })
				Assert.Equal(new[] { "3x" }, ear.heard);
			Assert.Empty(destroyed.heard);
			Assert.Empty(removed.heard);
			foreach (Ear ear in new[] { active, inactive, child })
				LsEventListener.RemoveListener(ear);
			// With every listener removed, this broadcast adds nothing to the lists.
			LsEventListener.Broadcast("EVENT_TEST_PROBE", 4, "y");
			Assert.Single(active.heard);
		}
	}
}

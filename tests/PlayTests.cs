/*
 * Play-mode tests that drive the play scene through a GameSession command script (waits, clicks by
 * handler name, touch/drag/release at screen points, the back key) and then check singleton state,
 * UI labels and the log text each Do call returns. Field gathers the shared steps. It starts a run
 * at a chosen stage with tips marked done, lists live monsters, forces their health, turns world
 * points into screen commands, and recomputes prices, kill points and thunder damage from config
 * so expected values follow the tuning. PlayFlowTests walks whole player flows, and PlayRuleTests
 * pins single rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Shared steps for the play scene: a run started at a stage, the monsters on the field, screen points.
static class Field
{
	/// <summary>
	/// Each read goes back to the static instance, so after a scene reload these return the new
	/// objects; a reference captured earlier stays on the old one, as the language test shows.
	/// </summary>
	public static N5GameMaster Gm { get { return N5GameMaster.Static; } }
	public static N5Config Cfg { get { return N5Config.Static; } }
	public static N5Inven Inven { get { return N5Inven.Static; } }

	/// The play scene with its start screen, promotion closed, and a run started at that stage (tips done).
	public static GameSession Run(int stage)
	{
		// A wait of 1.5 s is enough for boot to reach IDLE (the boot test sees IDLE at that
		// point), and the promotion popup is closed before the run is started.
		GameSession game = new GameSession("S2_Play");
		game.Do("wait 1.5", "click ON_CLICK_PROMOTION_CLOSE");
		StartAt(game, stage);
		return game;
	}

	public static void StartAt(GameSession game, int stage)
	{
		// Marking tips done skips the five tip screens that a first start otherwise shows before
		// ON_GAME.
		N5Application.Static.DoneTip();
		// The stage is set before the start event is broadcast, so the run begins there rather
		// than at the default.
		N5SceneManager.Static.startStage = stage;
		LsEventListener.Broadcast("EVENT_START_GAME");
		// Covers the READY phase; in the start-flow test READY still holds at 1.5 s and later
		// states arrive by 4 s.
		game.Do("wait 4");
	}

	public static List<N5UnitEnemyBase> Monsters()
	{
		// GetComponent yields null for live objects that are not enemies; the Where uses Unity's
		// implicit bool to drop those and any destroyed ones.
		return EngineHost.AllLive().Select(go => go.GetComponent<N5UnitEnemyBase>()).Where(m => m).ToList();
	}

	public static int Hp(N5UnitEnemyBase mob)
	{
		// Health is read from the label text, so it reflects what is shown, and Parse throws if
		// the label is not a plain integer.
		return int.Parse(mob.textHP.text);
	}

	public static void SetHp(int hp)
	{
		// Both calls are made on every monster so later arithmetic can start from a fixed value
		// such as 60 or 100 whatever the stage spawned.
		foreach (N5UnitEnemyBase mob in Monsters())
		{
			mob.InitHealth(hp);
			mob.SetHealth(hp);
		}
	}

	public static string At(string command, Vector3 world)
	{
		// Projects the world point through the main camera and formats the command with the
		// resulting pixel position.
		return GameSession.Point(command, Camera.main.WorldToScreenPoint(world));
	}

	/// Where the harness starts an aim: just ahead of the launcher.
	public static Vector3 AimStart()
	{
		// Aims are built by adding further forward offsets to this point, e.g. +10 for a straight
		// shot up the field.
		return Gm.playerScript.transform.position + Vector3.forward * 4f;
	}

	public static void AddGold(long gold)
	{
		// The event carries an int, so the amount is narrowed; callers pass values well inside int
		// range.
		LsEventListener.Broadcast("EVENT_ADD_GOLD", (int)gold, false, true);
	}

	public static int Count(string text, string line)
	{
		// Counts lines, not occurrences, so a line holding the text twice counts once; used to
		// count coin sounds per burst.
		return text.Split('\n').Count(l => l.Contains(line));
	}

	public static int BuyPrice(int knights, int level)
	{
		// Level 1 pays full price and any higher level 10% less. With a base of 100, 2 knights at
		// level 2: 100·8·2·0.9·0.15 + 1 = 217.
		float cost = level <= 1 ? 1f : 0.9f;
		// knights is the count owned before the purchase: the buy test prices the first purchase
		// with 1 and the next with 2.
		return Mathf.RoundToInt(Cfg.unitBasePriceBuy * knights * knights * knights * level * cost * 0.15f + 1f);
	}

	public static int UpgradePrice(int level)
	{
		// Squares the current level, e.g. a base of 50 at level 3 costs 450; the buy test prices
		// an upgrade at the level held before it.
		return Mathf.RoundToInt(Cfg.unitPriceUpgrade * level * level);
	}

	public static int KillPoint(int level, bool boss)
	{
		// Only the quadratic term gets the boss factor. With a base of 10 at level 5: 50 −
		// 25·0.001·1.1 = 49.97, rounded to 50, so a boss differs only at high levels.
		return Mathf.RoundToInt(Cfg.baseKillPoint * level - level * level * 0.001f * (boss ? 1.1f : 1f));
	}

	public static int ThunderDamage(int level)
	{
		// Math.Round rounds halves to even; the +0.01 pushes exact halves up, e.g. 50% at level 5
		// gives 2.5 → 2.51 → 3, not 2. Max keeps small results at 1.
		return Math.Max(1, (int)Math.Round(Cfg.spellDamagePercent_Thunder / 100.0 * level + 0.01));
	}
}

public class PlayFlowTests
{
	/// <summary>
	/// A screen point off the ground; dragging and releasing here cancels an aim without firing.
	/// </summary>
	const string OffGround = "540 1900";

	[Fact]
	public void BootEasesToIdleWithMusicPromotionAndSignIn()
	{
		using (var game = new GameSession("S2_Play"))
		{
			// At 0.5 s the leaderboard button is still off; log text is concatenated across both
			// waits so the boot checks cover the whole 1.5 s.
			string text = game.Do("wait 0.5");
			N5GameMaster gm = Field.Gm;
			Assert.False(gm.buttonLeaderboard.interactable);
			text += game.Do("wait 1");
			OrbitCamera orbit = Camera.main.GetComponent<OrbitCamera>();
			Assert.Equal(N5GameMaster.State.IDLE, gm.GetState());
			Assert.Contains("[audio] play BGM_1", text);
			Assert.Contains("request sign in", text);
			Assert.True(gm.buttonLeaderboard.interactable);
			// Camera orbit and top UI should sit exactly at the configured idle pose once the boot
			// easing ends.
			Assert.Equal(Field.Cfg.startCameraIdleAngle, orbit._y);
			Assert.Equal(Field.Cfg.startCameraIdleZoom, orbit._distance);
			Assert.Equal(Field.Cfg.startUIIdlePositionTop, gm.topRoot.transform.localPosition.y);
			Assert.True(gm.startRoot.activeSelf);
			Assert.False(gm.gameRoot.activeSelf);
			Assert.True(gm.promotionRoot.activeSelf);
			Assert.True(gm.imagePromotion.gameObject.activeSelf);
			Assert.False(gm.imagePromotionKor.gameObject.activeSelf);
			// The goto click logs the store page it opens, and closing the promotion logs the
			// banner being shown.
			Assert.Contains("[url] market://details?id=com.pelvovel.p007", game.Do("click ON_CLICK_PROMOTION_GOTO"));
			Assert.Contains("[ads] banner shown", game.Do("click ON_CLICK_PROMOTION_CLOSE"));
			Assert.False(gm.promotionRoot.activeSelf);
		}
	}

	[Fact]
	public void StartRunsAtOnceThenThroughInterstitialThenOffersTheJumpWithAd()
	{
		using (var game = new GameSession())
		{
			// The default session is taken to the idle start screen by ToPlayIdle rather than by
			// the waits Field.Run uses.
			game.ToPlayIdle();
			N5GameMaster gm = Field.Gm;
			// A first start goes straight to READY with the first stage's normal monster count
			// spawned.
			game.Do("click ON_CLICK_START", "wait 1.5");
			Assert.Equal(N5GameMaster.State.READY, gm.GetState());
			Assert.Equal(Field.Cfg.startCameraGameAngle, Camera.main.GetComponent<OrbitCamera>()._y);
			Assert.Equal(N5Data.Static.GetStageData(1).normal, Field.Monsters().Count);
			game.Do("wait 2.5");
			Assert.Equal(N5GameMaster.State.TIP, gm.GetState());
			// Each close needs 0.6 s before the next tip is active; after the fifth the done flag
			// is set and play is ON_GAME.
			for (int i = 0; i < 5; i++)
			{
				Assert.True(gm.arrayTip[i].activeSelf);
				game.Do("click ON_CLICK_TIP_CLOSE", "wait 0.6");
			}
			Assert.True(N5Application.Static.IsDoneTip());
			Assert.Equal(N5GameMaster.State.ON_GAME, gm.GetState());
			Assert.True(gm.buttonAd.interactable);
			Assert.Equal(Field.Inven.GetWatchAdReward(1).ToString(), gm.textAdWatchReward.text);

			// Exiting and starting again runs through an interstitial before play resumes.
			game.Do("click ON_CLICK_PAUSE", "click ON_CLICK_EXIT", "wait 1.5");
			string text = game.Do("click ON_CLICK_START", "wait 4");
			Assert.Contains("[ads] interstitial shown", text);
			Assert.Equal(N5GameMaster.State.ON_GAME, gm.GetState());

			game.Do("click ON_CLICK_PAUSE", "click ON_CLICK_EXIT", "wait 1.5");
			N5Application.Static.saveData.maxStage = 25;
			// Integer division drops best to a multiple of the interval, then +1; with an interval
			// of 10, 25 → 20 + 1 = 21.
			int jump = 25 / Field.Cfg.stageIntervalPlayWithAd * Field.Cfg.stageIntervalPlayWithAd + 1;
			// With a best stage set, start opens a play dialog instead; closing it must return to
			// the start screen.
			game.Do("click ON_CLICK_START", "wait 1.6", "click ON_CLICK_CLOSE");
			Assert.True(gm.startRoot.activeSelf);
			// The short wait lets the start button become clickable again; the harness logs "no
			// active" when a click finds no usable button.
			Assert.DoesNotContain("no active", game.Do("wait 0.1", "click ON_CLICK_START", "wait 1.6"));
			// Takes the first live object that carries the play dialog.
			N5UIDialogPlay dialog = EngineHost.AllLive().Select(go => go.GetComponent<N5UIDialogPlay>()).First(d => d);
			Assert.Equal(N5GameMaster.State.IDLE, gm.GetState());
			Assert.True(dialog.buttonPlayImmediately.interactable);
			Assert.True(dialog.buttonPlayWithAd.interactable);
			// The ad option label is a table string, a colon and the jump stage.
			Assert.Equal(N5Data.Static.GetString(10011) + ":" + jump, dialog.textPlayWithAd.text);
			text = game.Do("click ON_CLICK_START_WITH_AD", "wait 4");
			Assert.Contains("[ads] rewarded video watched to the end", text);
			Assert.Equal(N5GameMaster.State.ON_GAME, gm.GetState());
			Assert.Equal(jump.ToString(), gm.textStage.text);
			// Gold is compared for equality with the jump stage's value, not added to the earlier
			// balance.
			Assert.Equal(N5Data.Static.CalculateGold(jump), Field.Inven.gold);
		}
	}

	[Fact]
	public void AimSteersWithinMaxAngleLocksWhenHeldCancelsOffGroundAndHitsDealKnightLevel()
	{
		using (var game = Field.Run(1))
		{
			N5UnitPlayer player = Field.Gm.playerScript;
			Vector3 from = Field.AimStart();
			// Dragging 12 units sideways per 1 forward is far past the limit, so the guide must
			// clamp to maxGuideAngle, checked to two decimal places.
			game.Do(Field.At("touch", from), Field.At("drag", from + new Vector3(12f, 0f, 1f)));
			Assert.Equal(N5UnitPlayer.PLAYERSTATE.AIM, player.GetState());
			Assert.True(player.lineRenderer.gameObject.activeSelf);
			Assert.True(player.guideLine.gameObject.activeSelf);
			Assert.Equal(Field.Cfg.maxGuideAngle, Vector3.Angle(Vector3.forward, player.guideLine.GetCurrentAimDirection()), 2);

			// A straight drag held for 1.2 s moves the aim into AIM_LOCK, shown by a red line.
			Vector3 screen = Camera.main.WorldToScreenPoint(from + Vector3.forward * 10f);
			game.Do(GameSession.Point("drag", screen), "wait 1.2");
			Assert.Equal(N5UnitPlayer.PLAYERSTATE.AIM_LOCK, player.GetState());
			Assert.Equal(Color.red, player.lineRenderer.material.color);
			game.Do("drag " + OffGround, "release " + OffGround, "wait 0.5");
			Assert.Equal(N5UnitPlayer.PLAYERSTATE.IDLE, player.GetState());
			Assert.False(player.lineRenderer.gameObject.activeSelf);

			// Clearing the list and adding one unit leaves a single knight at level 3, so every
			// hit should deal 3.
			int level = 3;
			Field.Inven.myLevel = level;
			Field.Inven.GetUnitList().Clear();
			Field.Inven.AddUnit();
			Field.SetHp(60);
			N5UnitEnemyBase target = Field.Monsters()[0];
			string text = game.FireAt(target.transform.position);
			// Damage is read against the 60 set just before; each value must be a multiple of the
			// level and at least one label must show the level itself.
			List<int> damage = Field.Monsters().Select(m => 60 - Field.Hp(m)).ToList();
			Assert.Contains("[fx] play CFXM_Hit_NormalMob", text);
			Assert.True(damage.Sum() > 0);
			Assert.All(damage, d => Assert.Equal(0, d % level));
			Assert.Contains(Field.Monsters(), m => m.textDamage.text == level.ToString());
		}
	}

	[Fact]
	public void MonstersAdvanceEachTurnClearingPaysBonusAndRampartEndsTheRun()
	{
		using (var game = Field.Run(1))
		{
			N5GameMaster gm = Field.Gm;
			Field.SetHp(60);
			// Rows are recorded before the shot; one finished turn advances every monster by
			// exactly one row.
			Dictionary<N5UnitEnemyBase, int> rows = Field.Monsters().ToDictionary(m => m, m => m.tileZ);
			game.FireAt(Field.AimStart() + Vector3.forward * 10f);
			Assert.All(rows, r => Assert.Equal(r.Value + 1, r.Key.tileZ));
			Assert.Equal(N5EnemyForce.State.ATTACK, gm.enemyForce.GetState());

			// A knight held in the air is forced down after 90 s: one more row, and the next turn
			// still waits for both knights.
			Field.Inven.AddUnit();
			// Fires, then takes the last knight found among live objects and makes its body
			// kinematic so physics stops moving it and the turn cannot finish normally.
			Func<Rigidbody> fireAndHoldOne = () =>
			{
				game.FireAt(Field.AimStart() + Vector3.forward * 10f, 0.15f);
				Rigidbody body = EngineHost.AllLive().Select(go => go.GetComponent<N5UnitMyBase>()).Last(k => k).GetComponent<Rigidbody>();
				body.isKinematic = true;
				return body;
			};
			Rigidbody held = fireAndHoldOne();
			// After 8 s the turn is still waiting, so rows are unchanged; after 93 s in all the
			// knight has been forced down and rows advance once more.
			game.Do("wait 8");
			Assert.All(rows, r => Assert.Equal(r.Value + 1, r.Key.tileZ));
			game.Do("wait 85");
			held.isKinematic = false;
			Assert.All(rows, r => Assert.Equal(r.Value + 2, r.Key.tileZ));
			Assert.Equal(N5UnitPlayer.PLAYERSTATE.IDLE, gm.playerScript.GetState());
			// The second held knight is released after 8 s and the next 8 s let the turn end,
			// giving a third advance.
			held = fireAndHoldOne();
			game.Do("wait 8");
			Assert.All(rows, r => Assert.Equal(r.Value + 2, r.Key.tileZ));
			held.isKinematic = false;
			game.Do("wait 8");
			Assert.All(rows, r => Assert.Equal(r.Value + 3, r.Key.tileZ));

			// The count is taken before the kill so the expected gold is kills × level-1 kill
			// point.
			int kills = Field.Monsters().Count;
			// A raw touch-drag-release fires without the FireAt wait, so the field is wiped while
			// the shot is still out.
			game.Do(Field.At("touch", Field.AimStart()), Field.At("drag", Field.AimStart() + Vector3.forward * 10f), Field.At("release", Field.AimStart() + Vector3.forward * 10f));
			gm.enemyForce.DamageAll(60, N5UnitEnemyBase.DamagedBy.NORMAL);
			game.Do("wait 1.5");
			int sum = kills * Field.KillPoint(1, false);
			Assert.Equal(sum, Field.Inven.gold);
			game.Do("wait 6");
			// The clear bonus is the rounded share of that sum, e.g. 5 kills at 10 with a ratio of
			// 0.5 give 50 + 25 = 75.
			Assert.Equal(sum + Mathf.RoundToInt(sum * Field.Cfg.allClearRewardForGoldSum), Field.Inven.gold);
			Assert.Equal("2", gm.textStage.text);
			Assert.Equal(2, gm.enemyForce.GetLevelCurrent());
			Assert.Equal(N5Data.Static.GetStageData(2).normal, Field.Monsters().Count);
			Assert.Equal(N5UnitPlayer.PLAYERSTATE.IDLE, gm.playerScript.GetState());

			Field.SetHp(60);
			// One monster is put on row 8 so that the turn the shot triggers ends the run: music
			// stops and the result appears within 4 s.
			Field.Monsters()[0].tileZ = 8;
			string text = game.FireAt(Field.AimStart() + Vector3.forward * 10f);
			Assert.Contains("[audio] stop BGM_1", text);
			game.Do("wait 4");
			Assert.True(gm.resultRoot.activeSelf);
		}
	}

	[Fact]
	public void KillsFlyTheirPointsToGoldAndABossFlies9BurstsThenFixesTheAdReward()
	{
		using (var game = Field.Run(5))
		{
			N5GameMaster gm = Field.Gm;
			long gold = Field.Inven.gold;
			N5UnitEnemyBase mob = Field.Monsters().First(m => m.typeMob == N5UnitEnemyBase.Type.NORMAL);
			mob.Damage(Field.Hp(mob));
			// At 0.5 s the points are still flying; only by 1 s has gold risen, with a "+points"
			// popup and a coin sound.
			string text = game.Do("wait 0.5");
			Assert.Equal(gold, Field.Inven.gold);
			text += game.Do("wait 0.5");
			int point = Field.KillPoint(5, false);
			Assert.Equal(gold + point, Field.Inven.gold);
			Assert.Equal((gold + point).ToString(), gm.textGold.text);
			Assert.Contains(EngineHost.AllLive(), go => go.GetComponent<N5UIAddGold>() && go.GetComponent<Text>().text == "+" + point);
			Assert.Contains("[audio] play COIN_GET", text);

			gold = Field.Inven.gold;
			N5UnitEnemyBase boss = Field.Monsters().First(m => m.typeMob == N5UnitEnemyBase.Type.BOSS);
			boss.Damage(Field.Hp(boss));
			// A boss kill plays nine coin sounds within 3 s, adds the boss kill point and switches
			// the ad label to the stage-5 reward.
			text = game.Do("wait 3");
			Assert.Equal(9, Field.Count(text, "[audio] play COIN_GET"));
			Assert.Equal(gold + Field.KillPoint(5, true), Field.Inven.gold);
			Assert.Equal(Field.Inven.GetWatchAdReward(5).ToString(), gm.textAdWatchReward.text);
		}
	}

	[Fact]
	public void BuyAddsAKnightAtCubicPriceUpgradeRaisesLevelAtSquarePriceUpToMax()
	{
		using (var game = Field.Run(1))
		{
			N5GameMaster gm = Field.Gm;
			// Starting gold cannot buy; after adding 1000 the 1 s wait lets both buttons refresh.
			Assert.False(gm.buttonBuy.interactable);
			Field.AddGold(1000);
			game.Do("wait 1");
			Assert.True(gm.buttonBuy.interactable);
			Assert.True(gm.buttonUpgrade.interactable);
			game.Do("click ON_CLICK_BUY");
			long gold = 1000 - Field.BuyPrice(1, 1);
			Assert.Equal(gold, Field.Inven.gold);
			Assert.Equal("2", gm.textHave.text);
			Assert.Equal("2", gm.textAttack.text);
			Assert.Equal(Field.BuyPrice(2, 1).ToString(), gm.textBuyPrice.text);
			game.Do("click ON_CLICK_UPGRADE", "click ON_CLICK_BUY");
			// The upgrade is priced at level 1, then the buy at the new level 2 with 2 knights
			// owned.
			gold -= Field.UpgradePrice(1) + Field.BuyPrice(2, 2);
			Assert.Equal(gold, Field.Inven.gold);
			Assert.Equal("2", gm.textLevel.text);
			Assert.Equal("4", gm.textAttack.text);
			Assert.Equal(Field.UpgradePrice(2).ToString(), gm.textUpgradePrice.text);

			int max = Field.Cfg.maxLevelup;
			// Setting level to max − 1 and granting twice the cost lets one click reach max, which
			// turns the label to MAX and disables the button.
			Field.Inven.myLevel = max - 1;
			Field.AddGold(Field.UpgradePrice(max - 1) * 2);
			game.Do("wait 0.1", "click ON_CLICK_UPGRADE", "wait 0.1");
			Assert.Equal(max, Field.Inven.myLevel);
			Assert.Equal("MAX", gm.textLevel.text);
			Assert.False(gm.buttonUpgrade.interactable);
		}
	}

	[Fact]
	public void ThunderHitsEveryMonsterOncePerStageAndCostsGold()
	{
		using (var game = Field.Run(5))
		{
			N5GameMaster gm = Field.Gm;
			long gold = Field.Inven.gold;
			// Snapshots each monster's health so the thunder loss can be checked per monster.
			Dictionary<N5UnitEnemyBase, int> hp = Field.Monsters().ToDictionary(m => m, Field.Hp);
			Assert.True(gm.buttonSkill1.interactable);
			string text = game.Do("click ON_CLICK_Skill1", "wait 4");
			Assert.Contains("[audio] play SPELL_THUNDER", text);
			Assert.All(hp, h => Assert.Equal(h.Value - Field.ThunderDamage(5), Field.Hp(h.Key)));
			// The cost is floored after multiplying, so a fractional result rounds down.
			Assert.Equal(gold - Mathf.FloorToInt(Field.Cfg.spellCost_Thunder * 25), Field.Inven.gold);
			// Thunder is spent for the stage: the button turns off and a further click finds
			// nothing to press.
			Assert.False(gm.buttonSkill1.interactable);
			Assert.Contains("no active, interactable button", game.Do("click ON_CLICK_Skill1"));
		}
	}

	[Fact]
	public void FireballBurnsTheLaunchersColumnAndCostsGold()
	{
		using (var game = Field.Run(5))
		{
			N5GameMaster gm = Field.Gm;
			Field.SetHp(100);
			N5UnitEnemyBase boss = Field.Monsters().First(m => m.typeMob == N5UnitEnemyBase.Type.BOSS);
			// Picks the boss's right-hand column, tileX + 1.
			int column = boss.tileX + 1;
			Vector3 launcher = gm.playerScript.transform.position;
			// Tiles are 4 units wide, so the launcher is placed at the column's centre, e.g.
			// column 3 → leftTop.x + 14.
			gm.playerScript.transform.position = new Vector3(gm.enemyForce.leftTop.position.x + column * 4f + 2f, launcher.y, launcher.z);
			long gold = Field.Inven.gold;
			string text = game.Do("click ON_CLICK_Skill2", "wait 3.5");
			Assert.Contains("[audio] play SPELL_FIRE", text);
			// Fireball costs half of spellCost_FireBall × 25, floored after halving.
			Assert.Equal(gold - Mathf.FloorToInt(Field.Cfg.spellCost_FireBall * 25 / 2f), Field.Inven.gold);
			foreach (N5UnitEnemyBase mob in Field.Monsters())
			{
				// A monster is in the column when the column falls in [tileX, tileX + size), so
				// the two-wide boss is burned too.
				bool inColumn = column >= mob.tileX && column < mob.tileX + mob.sizeOfTileX;
				Assert.Equal(inColumn ? 100 - Field.Cfg.spellDamage_Fireball : 100, Field.Hp(mob));
			}
		}
	}

	[Fact]
	public void AdButtonOffWhileAimingPlaysRewardedAdForTheFixedReward()
	{
		using (var game = Field.Run(5))
		{
			N5GameMaster gm = Field.Gm;
			N5UnitEnemyBase boss = Field.Monsters().First(m => m.typeMob == N5UnitEnemyBase.Type.BOSS);
			// Killing the boss first fixes the ad reward at the stage-5 value, which the final
			// gold check uses.
			boss.Damage(Field.Hp(boss));
			game.Do("wait 3");
			string aim = Field.At("touch", Field.AimStart()), drag = Field.At("drag", Field.AimStart() + Vector3.forward * 5f);
			// One full aim-and-cancel runs first, and the button must still be on after it.
			game.Do(aim, drag, "drag " + OffGround, "release " + OffGround, "wait 0.2");
			Assert.True(gm.buttonAd.interactable);
			// An aim in progress turns the ad button off; cancelling it turns it back on.
			game.Do(aim, drag);
			Assert.False(gm.buttonAd.interactable);
			game.Do("drag " + OffGround, "release " + OffGround, "wait 0.2");
			Assert.True(gm.buttonAd.interactable);
			long gold = Field.Inven.gold;
			string text = game.Do("click ON_CLICK_AD", "wait 1.5");
			Assert.Contains("[ads] rewarded video watched to the end", text);
			Assert.Equal(gold + Field.Inven.GetWatchAdReward(5), Field.Inven.gold);
			Assert.False(gm.buttonAd.interactable);
		}
	}

	[Fact]
	public void PauseStopsTimeAndTouchesBackKeyOpensAndClosesItExitGoesIdle()
	{
		using (var game = Field.Run(1))
		{
			N5GameMaster gm = Field.Gm;
			game.Do("click ON_CLICK_PAUSE");
			N5UIPopupPause pause = gm.pauseRoot.GetComponent<N5UIPopupPause>();
			// Pause sets timeScale to 0, so Time.time stays put across the wait and a touch does
			// not start an aim.
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal("Music On", pause.textMusic.text);
			float time = Time.time;
			game.Do(Field.At("touch", Field.AimStart()), Field.At("drag", Field.AimStart() + Vector3.forward * 5f), "wait 1");
			Assert.Equal(time, Time.time);
			Assert.Equal(N5UnitPlayer.PLAYERSTATE.IDLE, gm.playerScript.GetState());
			// The stray touch is released off ground before the music toggle, which logs a pause
			// of the track.
			Assert.Contains("[audio] pause BGM_1", game.Do("release " + OffGround, "click ON_CLICK_MUSIC"));
			Assert.Equal("Music Off", pause.textMusic.text);
			game.Do("click ON_CLICK_CONTINUE");
			Assert.False(gm.pauseRoot.activeSelf);
			Assert.Equal(1f, Time.timeScale);
			// The back key opens the pause popup and a second press closes it; a third followed by
			// exit returns to IDLE with time restored and the field emptied.
			game.Do("back");
			Assert.True(gm.pauseRoot.activeSelf);
			game.Do("back");
			Assert.False(gm.pauseRoot.activeSelf);
			game.Do("back", "click ON_CLICK_EXIT", "wait 1.5");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(N5GameMaster.State.IDLE, gm.GetState());
			Assert.True(gm.startRoot.activeSelf);
			Assert.Empty(Field.Monsters());
		}
	}

	[Fact]
	public void GameOverShowsResultSavesBestAndPromptsReview()
	{
		using (var game = new GameSession("S2_Play"))
		{
			game.Do("wait 1.5", "click ON_CLICK_PROMOTION_CLOSE");
			GameSaveData save = N5Application.Static.saveData;
			// Best is set below the run's stage and play time at the review threshold, so the
			// result shows a new record and the review prompt.
			save.maxStage = 2;
			save.playTime = Field.Cfg.gotoReviewPlayTime;
			Field.StartAt(game, 4);
			N5GameMaster gm = Field.Gm;
			Field.Inven.myLevel = 3;
			LsEventListener.Broadcast("EVENT_END_OF_GAME");
			string text = game.Do("wait 0.5");
			Assert.Equal(N5GameMaster.State.END, gm.GetState());
			Assert.Contains("[audio] stop BGM_1", text);
			Assert.Contains("[fx] emit", text);
			Assert.True(gm.imageGameOver.gameObject.activeSelf);
			text = game.Do("wait 4");
			Assert.Contains("[social] score 4", text);
			N5UIPopupResult result = gm.resultRoot.GetComponent<N5UIPopupResult>();
			Assert.True(gm.resultRoot.activeSelf);
			Assert.Equal("4", result.textStage.text);
			Assert.Equal("2", result.textBest.text);
			Assert.True(result.objectNewRecord.activeSelf);
			Assert.True(gm.reviewRoot.activeSelf);
			// The save is read back from PlayerPrefs as JSON; "{}" yields default fields if the
			// key is missing.
			GameSaveData saved = JsonUtility.FromJson<GameSaveData>(PlayerPrefs.GetString("SAVE_DATA", "{}"));
			Assert.Equal(4, saved.maxStage);
			Assert.Equal(3, saved.maxLevel);
			// The review prompt stores the play time it was shown at, and following it sets
			// doneReview.
			Assert.Equal(save.playTime, saved.prevReviewPopup);
			Assert.Contains("[url] market://details?id=com.pelvovel.p005", game.Do("click ON_CLICK_REVIEW_GOTO"));
			Assert.Equal(1, JsonUtility.FromJson<GameSaveData>(PlayerPrefs.GetString("SAVE_DATA", "{}")).doneReview);
			Assert.Contains("[audio] play BGM_1", game.Do("click ON_CLICK_EXIT", "wait 1.5"));
			Assert.False(gm.resultRoot.activeSelf);
			Assert.Equal(N5GameMaster.State.IDLE, gm.GetState());
		}
	}

	[Fact]
	public void SettingsShowMusicFromTableLanguageSelectReloadsPlayInKoreanAndKillsStillPay()
	{
		using (var game = new GameSession("S2_Play"))
		{
			game.Do("wait 1.5", "click ON_CLICK_PROMOTION_CLOSE", "click ON_CLICK_SETTING");
			N5GameMaster gm = Field.Gm;
			// The music label comes from the string table and toggling it writes 0 to
			// ENABLE_MUSIC.
			Assert.Equal(N5Data.Static.GetString(10036), gm.textSettingMusic.text);
			Assert.True(gm.buttonLogout.interactable);
			game.Do("click ON_CLICK_SETTING_MUSIC");
			Assert.Equal(N5Data.Static.GetString(10007), gm.textSettingMusic.text);
			Assert.Equal(0, PlayerPrefs.GetInt("ENABLE_MUSIC", 1));
			game.Do("click ON_CLICK_SETTING_LANGUAGE");
			Assert.True(gm.canvasLanguage.activeSelf);
			// Choosing a language pauses music and reloads the scene; 3.5 s lets the new scene
			// finish.
			Assert.Contains("[audio] pause BGM_1", game.Do("click ON_CLICK_LANGUAGE_SELECT KOREAN", "wait 3.5"));
			Assert.Equal((int)SystemLanguage.Korean, PlayerPrefs.GetInt("LANGUAGE", 0));
			// The master captured before the reload is not the current one, proving the scene was
			// rebuilt.
			Assert.NotSame(gm, Field.Gm);
			Assert.Equal(SystemLanguage.Korean, N5Data.Static.languageSelected);
			Assert.True(Field.Gm.imagePromotionKor.gameObject.activeSelf);
			Text start = EngineHost.Find("ON_CLICK_START").GetComponentInChildren<Text>();
			Assert.Equal(N5Data.Static.GetString(10001), start.text);

			// After logout a start shows the tips again, whose texts are five consecutive table
			// ids from 10028.
			game.Do("click ON_CLICK_PROMOTION_CLOSE", "click ON_CLICK_SETTING", "click ON_CLICK_SETTING_LOGOUT", "click ON_CLICK_SETTING_CLOSE", "click ON_CLICK_START", "wait 4");
			for (int i = 0; i < 5; i++)
			{
				Assert.Equal(N5Data.Static.GetString(10028 + i), Field.Gm.arrayTip[i].GetComponentInChildren<Text>().text);
				game.Do("click ON_CLICK_TIP_CLOSE", "wait 0.6");
			}
			N5UnitEnemyBase mob = Field.Monsters()[0];
			mob.Damage(Field.Hp(mob));
			LsEventListener.Broadcast("EVENT_END_OF_GAME");
			// With the player logged out, the end of the run posts no score.
			Assert.DoesNotContain("[social] score", game.Do("wait 4.5"));
			game.Do("click ON_CLICK_EXIT", "wait 1.5", "click ON_CLICK_SETTING", "click ON_CLICK_SETTING_LANGUAGE", "click ON_CLICK_LANGUAGE_SELECT ENGLISH", "wait 3.5", "click ON_CLICK_PROMOTION_CLOSE");
			Field.StartAt(game, 1);
			mob = Field.Monsters()[0];
			long gold = Field.Inven.gold;
			mob.Damage(Field.Hp(mob));
			game.Do("wait 1");
			Assert.Equal(gold + Field.KillPoint(1, false), Field.Inven.gold);
			// After two reloads and a new run, kills still pay and exactly one launcher exists.
			Assert.Single(EngineHost.AllLive(), go => go.GetComponent<N5UnitPlayer>());
		}
	}
}

public class PlayRuleTests
{
	[Fact]
	public void AShotAtAFieldClearedBySpellsStartsTheNextStageAndTheLauncherAimsAgain()
	{
		using (var game = Field.Run(1))
		{
			N5GameMaster gm = Field.Gm;
			// Thunder clears the field without any shot, so the stage has not yet advanced.
			gm.enemyForce.DamageAll(1000, N5UnitEnemyBase.DamagedBy.THUNDER);
			game.Do("wait 1.5");
			// A shot at the empty field moves on to stage 2 and leaves the launcher idle and able
			// to aim again.
			game.FireAt(Field.AimStart() + Vector3.forward * 10f, 4f);
			Assert.Equal("2", gm.textStage.text);
			Assert.Equal(N5UnitPlayer.PLAYERSTATE.IDLE, gm.playerScript.GetState());
			game.Do(Field.At("touch", Field.AimStart()), Field.At("drag", Field.AimStart() + Vector3.forward * 10f));
			Assert.Equal(N5UnitPlayer.PLAYERSTATE.AIM, gm.playerScript.GetState());
		}
	}

	[Fact]
	public void GoldLabelScalesToKMBTWithOneDecimalAndPopupHasPlus()
	{
		using (var game = new GameSession("S2_Play"))
		{
			game.Do("wait 1.5");
			Text label = Field.Gm.textGold;
			var cases = new[] {
				(999L, "999"), (1500L, "1.5K"), (1234567L, "1.2M"), (2500000000L, "2.5B"), (3000000000000L, "3.0T") };
			// A zero-amount event forces the label to refresh from the set gold; one decimal is
			// kept even when it is zero, as in 3.0T.
			foreach (var c in cases)
			{
				Field.Inven.gold = c.Item1;
				LsEventListener.Broadcast("EVENT_ADD_GOLD", 0, false, false);
				Assert.Equal(c.Item2, label.text);
			}
			Field.Inven.gold = 0;
			// A real gain shows both the scaled label and a "+1.5K" popup.
			Field.AddGold(1500);
			Assert.Equal("1.5K", label.text);
			Assert.Contains(EngineHost.AllLive(), go => go.GetComponent<N5UIAddGold>() && go.GetComponent<Text>().text == "+1.5K");
		}
	}

	[Fact]
	public void StartStageJumpsToTheNextIntervalCappedAtMaxJump()
	{
		using (var game = new GameSession())
		{
			int interval = Field.Cfg.stageIntervalPlayWithAd, cap = Field.Cfg.stageMaxJump;
			GameSaveData save = N5Application.Static.saveData;
			// One best under the cap and one over it: with interval 10 and cap 50, 27 → 21 and 150
			// → min(151, 50) = 50.
			foreach (int best in new[] { interval * 2 + 7, cap * 3 })
			{
				save.maxStage = best;
				Assert.Equal(Math.Min(best / interval * interval + 1, cap), N5UIDialogPlay.CalculateStartStage());
			}
		}
	}

	[Fact]
	public void ThunderDamageRoundsHalvesUpAndIsAtLeastOne()
	{
		using (var game = new GameSession("S2_Play"))
		{
			game.Do("wait 1.5", "click ON_CLICK_PROMOTION_CLOSE");
			// Stages 1, 2 and 5 check different rounding results; going idle between stages ends
			// each run before the next StartAt.
			foreach (int stage in new[] { 1, 2, 5 })
			{
				Field.StartAt(game, stage);
				Field.SetHp(100);
				LsEventListener.Broadcast("EVENT_SPELL_THUNDER");
				game.Do("wait 1.5");
				Assert.All(Field.Monsters(), m => Assert.Equal(100 - Field.ThunderDamage(stage), Field.Hp(m)));
				LsEventListener.Broadcast("EVENT_GOTO_IDLE");
				game.Do("wait 1.5");
			}
		}
	}

	[Fact]
	public void BossCoversTwoByTwoTilesAndEndsTheRunWhenItsBottomRowReachesTheRampart()
	{
		using (var game = Field.Run(5))
		{
			N5EnemyForce force = Field.Gm.enemyForce;
			List<N5UnitEnemyBase> mobs = Field.Monsters();
			N5UnitEnemyBase boss = mobs.Single(m => m.typeMob == N5UnitEnemyBase.Type.BOSS);
			Assert.Equal(N5Data.Static.GetStageData(5).normal + 1, mobs.Count);
			// The boss answers at its diagonal tile but not at two columns or rows away, so it
			// spans exactly 2 × 2.
			Assert.Same(boss, force.GetMonster(boss.tileX + 1, boss.tileZ + 1));
			Assert.NotSame(boss, force.GetMonster(boss.tileX + 2, boss.tileZ));
			Assert.NotSame(boss, force.GetMonster(boss.tileX, boss.tileZ + 2));
			// Looking up each monster's own tile gives distinct results, so no two monsters share
			// a tile.
			Assert.Equal(mobs.Count, mobs.Select(m => force.GetMonster(m.tileX, m.tileZ)).Distinct().Count());

			// The boss is put at row 6 and every other monster at row 0, so only the boss can end
			// the run.
			foreach (N5UnitEnemyBase mob in mobs)
				mob.tileZ = mob == boss ? 6 : 0;
			// One arrive-done advances the boss to row 7 while play continues; the next one ends
			// the run.
			LsEventListener.Broadcast("EVENT_UNIT_ARRIVE_DONE");
			game.Do("wait 3");
			Assert.Equal(7, boss.tileZ);
			Assert.Equal(N5EnemyForce.State.ATTACK, force.GetState());
			Assert.Equal(N5GameMaster.State.ON_GAME, Field.Gm.GetState());
			LsEventListener.Broadcast("EVENT_UNIT_ARRIVE_DONE");
			game.Do("wait 1");
			Assert.Equal(N5GameMaster.State.END, Field.Gm.GetState());
		}
	}
}

/*
 * Drives the main game screen end to end through scripted runs of the game, checking the printed
 * screens, the log and the save read back afterwards. The second half checks the item-production
 * and EXP-gauge rules directly on the game's own components in this process. Scripted tests build
 * their save with Saved, which first plays past the first launch and then applies a change to the
 * PlayData, so each run starts as a returning player. In-process tests collect every object they
 * create in a list and destroy it in a finally block, so the next test starts without leftovers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using jp.co.Fentatro.CQGrowApp;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The InGame main screen: continue, EXP items, production, notifications, save, back key.
public class MainScreenTests {
	/// <summary>
	/// Short aliases for the two item kinds, used as keys into possessionItems and productTimers
	/// and as arguments to the item manager.
	/// </summary>
	const ExpItem.ItemType S = ExpItem.ItemType.Small, L = ExpItem.ItemType.Large;

	/// A game saved past its first launch (help closed), then changed as a test needs.
	static string Saved(Action<PlayData> change) { return SaveData.Saved("wait 0.2\npress CloseButton\nrelease CloseButton\nwait 0.2", change); }

	/// <summary>
	/// Moves a production timer into the past so the game counts that much production time as
	/// already elapsed. ResetTimer runs first, so the backdated start time is the value left in
	/// place. For example, 250 seconds on the large timer is credited as two large items in the
	/// tests below.
	/// </summary>
	static void Backdate(GameTimer timer, double seconds) {
		timer.ResetTimer();
		timer.time = DateTime.Now.AddSeconds(-seconds);
	}

	[Fact]
	public void ContinueRestoresTheSavedGameAndCountsVisitsForTheReviewAndTheStartAd() {
		// The save holds level 4 with 3 exp on Route2, Route1 cleared, 7 small and 2 large items,
		// the stock cut to 3, and the large timer 30 s along.
		var data = Saved(p => {
			p.level = 4; p.currentExp = 3; p.storyRoute = StoryRouteManager.Route.Route2;
			p.clearedRoute.Add(StoryRouteManager.Route.Route1);
			p.possessionItems[S] = 7; p.possessionItems[L] = 2;
			p.stockItems.RemoveRange(0, 2);
			Backdate(p.productTimers[L], 30);
		});
		// The click uses one large item after the screen is captured, and the save at the end
		// reflects that use.
		var output = Start.InGame(data, "wait 0.3\nshow\nclick LargeItemButton\nwait 2.5");
		var screen = Start.Screen(output);
		Assert.DoesNotContain("Help", screen);
		Assert.Contains("Value \"0003/0010\"", screen);
		Assert.Contains("SmallCount \"07\"", screen);
		Assert.Contains("LargeCount \"02\"", screen);
		// The rest time is what the 30 backdated seconds leave of the current large production, so
		// the regex allows a range of seconds.
		Assert.Matches("RestTime\\s+Text \"01:[23][0-9]\"", screen);
		Assert.Contains("stockItems.count: 3", output);
		Assert.Contains("HomeHeaderBanner", screen);
		Assert.Contains("HomeFooterBanner shown", output);
		// The first visit counts the start interstitial as 1 of 2 without showing it.
		Assert.Contains("InterStitial key[ApplicationStartInst] maxCount:2   :  count:1", output);
		Assert.Contains("[Analytics] boot / normal / boot", output);
		// The review counter is written to the prefs file as "i1" after this single visit.
		Assert.Contains("\"key_access_count\":\"i1\"", File.ReadAllText(Path.Combine(data, "prefs.json")));
		// The next save writes back what was loaded: level, route and cleared routes came through.
		var saved = SaveData.Read(data);
		// An exp of 8 is the loaded 3 plus the 5 that the large item gave, so the save was written
		// after that use.
		Assert.Equal((4, 8, StoryRouteManager.Route.Route2), (saved.level, saved.currentExp, saved.storyRoute));
		Assert.Equal(new[] { StoryRouteManager.Route.Route1 }, saved.clearedRoute);

		// The second visit shows the start ad (every 2nd), the third opens the review prompt instead.
		output = Start.InGame(data, "wait 1");
		Assert.Contains("InterStitial key[ApplicationStartInst] maxCount:2   :  count:2", output);
		Assert.Contains("interstitial ca-app-pub-0000000000000000/ApplicationStartInst shown", output);
		// On the third visit the review dialog appears and the start ad is not even counted.
		output = Start.InGame(data, "wait 0.3\nshow");
		Assert.Contains("ReviewDialog", Start.Screen(output));
		Assert.DoesNotContain("key[ApplicationStartInst]", output);
	}

	[Fact]
	public void HoldingTheSmallItemButtonUsesOneEveryTenthOfASecondAndTheSoulFillsTheGauge() {
		// Ten small items held, so holding the button cannot run out.
		var data = Saved(p => p.possessionItems[S] = 10);
		var output = Start.InGame(data, "wait 0.3\npress SmallItemButton\nwait 0.05\nshow\nwait 0.4\nrelease SmallItemButton\nwait 3\nshow");
		var held = Start.Screen(output, 0);
		Assert.Contains("SmallCount \"09\"", held);
		// The experience arrives with the soul, not at the tap.
		Assert.Contains("Value \"0000/0010\"", held);
		// The button is held about 0.45 s at one item per tenth, so 3 to 7 leaves room for frame
		// timing. Each item gives 1 exp, so the gauge reads used/10 and "Small Exp :1" is logged
		// once per item.
		int used = 10 - int.Parse(Regex.Match(Start.Screen(output, 1), "SmallCount \"(\\d+)\"").Groups[1].Value);
		Assert.InRange(used, 3, 7);
		Assert.Contains("Value \"000" + used + "/0010\"", Start.Screen(output, 1));
		Assert.Equal(used, Start.Count(output, "Small Exp :1"));
		Assert.Contains("[Sound] sfx se112", output);
		// Items remain, so the zero-item interstitial is never counted.
		Assert.DoesNotContain("ItemCountZeroInst", output);
	}

	[Fact]
	public void TheLastSmallItemAfterAllRoutesGivesOneAndAHalfRoundedUpAndCountsTheAd() {
		// One small item held and all three routes cleared.
		var data = Saved(p => {
			p.possessionItems[S] = 1;
			p.clearedRoute.AddRange(new[] { StoryRouteManager.Route.Route1, StoryRouteManager.Route.Route2, StoryRouteManager.Route.Route3 });
		});
		var output = Start.InGame(data, "wait 0.3\nclick SmallItemButton\nwait 3\nclick SmallItemButton\nwait 2.5\nshow");
		// Only one exp line is logged, and it reads 2 for that single item, matching the gauge's
		// 0002/0010.
		Assert.Equal(1, Start.Count(output, "Small Exp :"));
		Assert.Contains("Small Exp :2", output);
		Assert.Contains("Value \"0002/0010\"", Start.Screen(output));
		// Using up the last item counts the zero-item interstitial (max 1), and an interstitial
		// shows in the wait after.
		Assert.Contains("InterStitial key[ItemCountZeroInst] maxCount:1   :  count:1", output);
		Assert.Contains("interstitial ca-app-pub-0000000000000000/ApplicationStartInst shown", Start.After(output, "wait 3"));
		// With none held the second tap does nothing.
		Assert.DoesNotContain("se112", Start.After(output, "click SmallItemButton", 1));
	}

	[Fact]
	public void TheLastLargeItemGivesHalfTheLevelAndOffersTheVideoWhosePlayStartsTheBonus() {
		// With one large item, its 5 exp fill half of the 10-point gauge and leave the count at
		// 00, which opens the video panel.
		var data = Saved(p => p.possessionItems[L] = 1);
		var output = Start.InGame(data, "wait 0.3\nclick LargeItemButton\nwait 2.5\nshow\nclick PlayButton\nwait 3\nshow");
		Assert.Contains("Large Exp :5", output);
		var panel = Start.Screen(output, 0);
		Assert.Contains("Value \"0005/0010\"", panel);
		Assert.Contains("LargeCount \"00\"", panel);
		Assert.Matches("AdsMovieLargeExpItem\\(Clone\\)\\s+Infomation \"Watch a video to start the bonus stage!\"\\s+Caution \"A video ad will play.\"", panel);
		Assert.Matches("CancelButton \\[button\\]\\s+Text \"Close\"", panel);
		// Play logs the video analytics and completion, then the bonus music starts and the camera
		// switches to the bonus stage.
		var played = Start.After(output, "click PlayButton");
		Assert.Contains("[Analytics] out / vide_ad / button", played);
		Assert.Contains("[UnityAds] video complete UnityAds", played);
		Assert.Contains("[Sound] play Bonus", played);
		var bonus = Start.Screen(output, 1);
		Assert.Contains("camera: BonusCamera", bonus);
		Assert.DoesNotContain("AdsMovieLargeExpItem", bonus);

		// A fresh save is needed because the first run used up its large item.
		output = Start.InGame(Saved(p => p.possessionItems[L] = 1), "wait 0.3\nclick LargeItemButton\nwait 2.5\nclick CancelButton\nshow\nwait 0.5\nshow");
		// Cancel plays the close tween first; its end closes the panel.
		Assert.Contains("AdsMovieLargeExpItem", Start.Screen(output, 0));
		Assert.DoesNotContain("AdsMovieLargeExpItem", Start.Screen(output, 1));
		Assert.DoesNotContain("UnityAds] video", output);
	}

	[Fact]
	public void TimeAwayIsCreditedAndPauseSchedulesTheNotificationsThatResumeCancels() {
		// No large items and 250 s of large production; the stock drops from 5 to 2 and the small
		// timer is 58.5 s along.
		var data = Saved(p => {
			p.possessionItems[L] = 0;
			Backdate(p.productTimers[L], 250);
			p.stockItems.RemoveRange(0, 3);
			Backdate(p.productTimers[S], 58.5);
		});
		var output = Start.InGame(data, "wait 2\nshow\npause\nresume");
		// Two large items are credited for the time away.
		Assert.Contains("Larget Item Add Count. [2]", output);
		var screen = Start.Screen(output);
		Assert.Contains("LargeCount \"02\"", screen);
		Assert.Matches("RestTime\\s+Text \"0[12]:[0-5][0-9]\"", screen);
		// Notification 100 is set for when the large items fill, 100 to 119 s away. Notification
		// 101 is set one day ahead. Resume cancels both.
		Assert.Matches("\\[LocalNotify\\] schedule 100 in 1[01][0-9]s: Large items are full / Your large EXP items are full. Come back and use them!", output);
		Assert.Contains("[LocalNotify] schedule 101 in 86400s: Your monster is waiting / Your monster misses you. Come back and raise it!", output);
		var resumed = Start.After(output, "resume");
		Assert.Contains("[LocalNotify] cancel 100\n", resumed);
		Assert.Contains("[LocalNotify] cancel 101\n", resumed);
		// The small item went to the stock during the run, and the saved timers restarted with it.
		var saved = SaveData.Read(data);
		// Three in the stock: the 2 left plus 1 produced during the run.
		Assert.Equal(3, saved.stockItems.Count);
		Assert.InRange(saved.productTimers[L].GetTotalSeconds(), 0, 10);
		Assert.InRange(saved.productTimers[S].GetTotalSeconds(), 0, 10);
	}

	[Fact]
	public void EachChangeIsSavedAndTheNextStartContinuesWhereTheFirstStopped() {
		// A fresh save goes through help, evolution info and story, then uses one large item. That
		// leaves isFirstBoot off, 5 exp, and large items at 3 minus 1.
		var data = Start.NewData();
		Start.InGame(data, "wait 0.2\npress CloseButton\nrelease CloseButton\nwait 0.3\nclick CloseButton\nwait 0.5\nclick NextButton\nwait 0.5\nclick NextButton\nwait 0.5\nclick LargeItemButton\nwait 2.5");
		var saved = SaveData.Read(data);
		Assert.Equal((false, 5, 2), (saved.isFirstBoot, saved.currentExp, saved.possessionItems[L]));
		// Starting from the title lands straight in the game without the help, showing the saved
		// values.
		var screen = Start.Screen(Start.Run(data, "wait 2.5\nclick TouchScreen\nwait 2\nshow"));
		Assert.Contains("scene: InGame", screen);
		Assert.DoesNotContain("Help", screen);
		Assert.Contains("Value \"0005/0010\"", screen);
		Assert.Contains("LargeCount \"02\"", screen);
	}

	[Fact]
	public void TheBackKeyQuits() {
		// Escape quits before the following show step runs, so "> show" is never echoed.
		var output = Start.InGame(Saved(p => { }), "wait 0.3\nkey escape\nshow");
		Assert.Contains("[Application] Quit", output);
		Assert.DoesNotContain("> show", output);
	}

	// Rules, through the game's own classes in this process.

	[Fact]
	public void ItemsAreProducedUpToTheirLimitsAndTheTimerRestartsBeforeTheChangeIsSaved() {
		var made = new List<GameObject>();
		try {
			Start.Add<MasterDataManager>(made);
			Start.Add<GameLevelManager>(made);
			var items = Start.Add<ExpItemManager>(made);
			// A new game: large items full with their timer paused, the stock full.
			Assert.Equal((3, 5), (items.CountPossessionItem(L), items.CountStockItem()));
			Assert.True(items.IsSuspend(L));
			Assert.False(items.IsProducible(L) || items.IsProducible(S));
			// Using a large item returns its 5 exp and restarts the paused timer. Using a small
			// item with none held returns 0.
			Assert.Equal(5, items.UseItem(L));
			Assert.False(items.IsSuspend(L));
			Assert.Equal(0, items.UseItem(S));

			// The PlayData is made through its non-public constructor and filled from the manager.
			// It is then altered and loaded back.
			var play = (PlayData)Activator.CreateInstance(typeof(PlayData), true);
			items.SaveData(play);
			play.possessionItems[L] = 0;
			Backdate(play.productTimers[L], 250);
			play.stockItems.RemoveRange(0, 2);
			Backdate(play.productTimers[S], 130);
			items.LoadData(play);
			// The 250 backdated seconds are pending as two large items until the next frame.
			Assert.Equal(2, items.GetProgressProductCount(L));
			Assert.True(items.IsProducible(L));
			// What a listener (the scene saves the game there) sees when each change is announced.
			var seen = new List<float>();
			items.OnUpdatePossessionItem.AddListener(i => seen.Add(items.GetRemainingProductTime(L)));
			items.OnUpdateStockItem.AddListener(i => seen.Add(items.GetRemainingProductTime(S)));
			// One frame applies both productions. Each listener records the remaining time at the
			// moment its event fires, so a value near a full period shows the timer restarted
			// before the event.
			EngineHost.Frame(0.03f);
			Assert.Equal((2, 5), (items.CountPossessionItem(L), items.CountStockItem()));
			Assert.Equal(2, seen.Count);
			Assert.InRange(seen[0], 59, 60);
			Assert.InRange(seen[1], 119, 120);
			// A production that fills the large items pauses their timer; the stock stops at its limit.
			Backdate(play.productTimers[L], 121);
			EngineHost.Frame(0.03f);
			Assert.Equal(3, items.CountPossessionItem(L));
			Assert.True(items.IsSuspend(L));
			// Adding 4 to a full stock of 5 leaves it at 5.
			items.AddStockItem(new ExpItem(S), 4);
			Assert.Equal(5, items.CountStockItem());
		} finally {
			foreach (var go in made) UnityEngine.Object.DestroyImmediate(go);
		}
	}

	[Fact]
	public void TheGaugeCountsUpToTheTargetLevelsUpAtItsMaximumAndScalesTheBrazier() {
		var made = new List<GameObject>();
		try {
			Start.Add<MasterDataManager>(made);
			var level = Start.Add<GameLevelManager>(made);
			// The soul container gets a flame particle with start size 2 and a ParticleScaler. The
			// brazier gets the container through its private field, and the gauge gets its Image,
			// Frame and Value text the same way.
			var container = EngineHost.CreatePrefab("SoulContainer");
			made.Add(container);
			new GameObject("Flame").AddComponent<ParticleSystem>().transform.SetParent(container.transform, false);
			container.GetComponentInChildren<ParticleSystem>().startSize = 2;
			container.AddComponent<ParticleScaler>();
			var brazier = Start.Add<BrazierController>(made, "Brazier");
			Start.SetField(brazier, "soulContainer", container);
			var gauge = Start.Add<ExpGauge>(made, "ExpGauge");
			var value = Start.Add<Text>(made, "Value");
			Start.SetField(gauge, "Gauge", Start.Add<Image>(made, "Gauge"));
			Start.SetField(gauge, "Frame", Start.Add<Transform>(made, "Frame").gameObject);
			Start.SetField(gauge, "Value", value);
			// Gauge progress drives the brazier's scale.
			gauge.OnProgress.AddListener(brazier.SetScale);
			int levelUps = 0;
			gauge.OnLevelUp.AddListener(() => levelUps++);
			EngineHost.Frame(0.03f);
			Assert.Equal("0000/0010", value.text);

			// Four exp stays below the level's 10, so there is no level-up. Forty frames of 0.03 s
			// (1.2 s) let the gauge count up to it.
			Assert.False(level.AddExp(4));
			gauge.AddTargetExp(4);
			for (int i = 0; i < 40; i++) EngineHost.Frame(0.03f);
			Assert.Equal("0004/0010", value.text);
			var flame = brazier.GetComponentInChildren<ParticleSystem>();
			// 0.8 is the start size 2 times the gauge's 4/10.
			Assert.Equal(0.8f, flame.startSize, 3);
			// Reaching the maximum levels up and drops the rest; the gauge rolls over to the new level.
			Assert.True(level.AddExp(7));
			// 4 plus 7 is 11, which reaches 10: the level becomes 2, the 1 left over is dropped,
			// and the empty gauge sets the flame size to 0.
			Assert.Equal((2, 0), (level.Level, level.CurrentExp));
			gauge.AddTargetExp(7);
			for (int i = 0; i < 40; i++) EngineHost.Frame(0.03f);
			Assert.Equal("0000/0010", value.text);
			Assert.Equal(1, levelUps);
			Assert.Equal(0f, flame.startSize);
			// Hiding and showing the brazier toggles its container, not the prefab.
			brazier.DisEnabled();
			Assert.False(flame.gameObject.activeInHierarchy);
			Assert.True(container.activeSelf);
			brazier.Enabled();
			Assert.True(flame.gameObject.activeInHierarchy);
		} finally {
			foreach (var go in made) UnityEngine.Object.DestroyImmediate(go);
		}
	}
}

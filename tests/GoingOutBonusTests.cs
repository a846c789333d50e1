using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using jp.co.Fentatro.CQGrowApp;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Going out to the island, the bonus banner and share panel, the bonus stage and the battery.
public class GoingOutBonusTests : IDisposable {
	// In the game scene on a fresh save: close the help, the evolution info and the two story pages.
	const string Intro = "click CloseButton\nclick CloseButton\nclick NextButton\nclick NextButton\nwait 0.5\n";

	static int BannerSeconds(string screen) {
		return int.Parse(Regex.Match(screen, "BonusBanner\\(Clone\\) \\[button\\]\n +Text \"Share within (\\d\\d) s for a bonus!\"").Groups[1].Value);
	}

	[Fact]
	public void GoingOutKnocksDownWildMonstersForItemsAndBackReturnsHome() {
		var data = Start.NewData();
		var output = Start.Run(data, "wait 2.5\nclick TouchScreen\npress Opening\nwait 6\nrelease Opening\n" + Intro
			+ "click GoingOutButton\nwait 0.5\nshow\ntap chara01_0\nwait 2.5\ntap chara01_0\nshow\nclick BackButton\nshow");
		var goingOut = Start.Printed(output, "click GoingOutButton");
		Assert.Contains("[Sound] play Battle", goingOut);
		Assert.Contains("[AMoAd] show ShimaFooterBanner", goingOut);
		var island = Start.Screen(output, 0);
		Assert.Contains("camera: OnigashimaCamera", island);
		Assert.Contains("GoingOutUI", island);
		Assert.DoesNotContain("MainUI", island);
		// A tap plays the hit sound and blows the monster away; once it has shrunk and gone, the next tap meets another.
		Assert.Matches("sfx se104\n(.*\n)*.*sfx se109", Start.Printed(output, "tap chara01_0"));
		Assert.Contains("sfx se109", Start.Printed(output, "tap chara01_0", 1));
		Assert.Contains("SmallCount \"06\"", Start.Screen(output, 1));
		var back = Start.Printed(output, "click BackButton");
		Assert.Contains("[Sound] play Home", back);
		Assert.Contains("InterStitial key[ChangeShimaToBaseInst] maxCount:2   :  count:1", back);
		Assert.Contains("camera: BaseCamera", Start.Screen(output, 2));
		Assert.Contains("MainUI", Start.Screen(output, 2));

		// SmallExpItemZeroAdInterval (300 s) has passed: knocking down the last idle monster (a swipe over the three
		// left) opens the small-item video panel and saves its timer anew; a tap on that panel hits nothing behind it.
		SaveData.Change(data, save => save.smallExpItemZeroAdsTimer.time = DateTime.Now.AddSeconds(-400));
		output = Start.InGame(data, "wait 0.5\nclick GoingOutButton\nwait 0.3\ndrag 100 816 700 816\nshow\ntap 550 816");
		Assert.Equal(3, Regex.Matches(Start.Printed(output, "drag 100 816 700 816"), "sfx se109").Count);
		Assert.Contains("AdsMovieSmallExpItem(Clone)", Start.Screen(output));
		Assert.DoesNotContain("sfx se104", Start.Printed(output, "tap 550 816"));
		Assert.InRange(SaveData.Read(data).smallExpItemZeroAdsTimer.GetTotalSeconds(), 0, 60);
	}

	[Fact]
	public void BonusBannerCountsDownPausesUnderTheSharePanelAndASharedBannerStartsTheBonus() {
		var output = Start.InGame(Start.NewData(), "wait 0.5\n" + Intro + "wait 20.5\nshow\nclick BonusBanner\nwait 2\nshow\n"
			+ "click CloseButton\nwait 1.5\nshow\nclick BonusBanner\nclick TwitterButton\nwait 0.2\nshow");
		int shown = BannerSeconds(Start.Screen(output, 0)), open = BannerSeconds(Start.Screen(output, 1)), closed = BannerSeconds(Start.Screen(output, 2));
		Assert.InRange(shown, 14, 15);
		var panel = Start.Screen(output, 1);
		Assert.Contains("SharePanel(Clone)", panel);
		Assert.Contains("TwitterButton", panel);
		Assert.Contains("LineButton", panel);
		Assert.DoesNotContain("FacebookButton", panel);
		// Two seconds under the panel cost at most the second that was running; closing it lets the count go on.
		Assert.InRange(shown - open, 0, 1);
		Assert.True(closed < open);
		var share = Start.Printed(output, "click TwitterButton");
		Assert.Contains("[SocialSharer] share Twitter done", share);
		Assert.Contains("[Sound] play Bonus", share);
		var bonus = Start.Screen(output, 3);
		Assert.Contains("camera: BonusCamera", bonus);
		Assert.Contains("BonusStartPanel(Clone)", bonus);
		Assert.DoesNotContain("SharePanel", bonus);
		Assert.DoesNotContain("BonusBanner", bonus);
	}

	[Fact]
	public void BonusStageFromTheStoreTakesACoinCountsDownKnocksMonstersDownAndReturnsHome() {
		var output = Start.InGame(Start.NewData(), "wait 0.5\n" + Intro + "click DebugButton\nclick DebugAddItemButton\nclick DebugCloseButton\n"
			+ "click SubMenuButton\nwait 0.5\nclick StoreButton\nwait 0.5\nclick UseButton\nshow\nwait 3.2\nshow\ntap 550 816\n"
			+ "drag 100 816 700 816\nshow\nwait 11\nshow\nwait 4.5\nshow\nwait 15.5\nshow");
		Assert.Contains("[Soomla] balance currency_coins = 1", output);
		Assert.Contains("[Sound] play Bonus", Start.Printed(output, "click UseButton"));
		var start = Start.Screen(output, 0);
		Assert.Contains("camera: BonusCamera", start);
		Assert.Contains("BonusStartPanel(Clone)", start);
		Assert.DoesNotContain("MainUI", start);
		// The coin goes when the start panel has dropped in, waited and left; then the 10 s count begins.
		Assert.Matches("close popup name:BonusStartPanel\\(Clone\\)\n(.*\n)*\\[Soomla\\] balance currency_coins = 0", Start.Printed(output, "wait 3.2"));
		Assert.Matches("BonusTime\\(Clone\\)\n +Time \"9\\.\\d\\d\"", Start.Screen(output, 1));
		Assert.Matches("sfx se108\n(.*\n)*.*sfx se109", Start.Printed(output, "tap 550 816"));
		int hits = Regex.Matches(Start.Printed(output, "tap 550 816") + Start.Printed(output, "drag 100 816 700 816"), "sfx se109").Count;
		Assert.True(hits >= 2);
		Assert.Contains("SmallCount \"" + (3 * hits).ToString("00") + "\"", Start.Screen(output, 2));
		Assert.Contains("sfx se110", Start.Printed(output, "wait 11"));
		Assert.Contains("BonusEndPanel(Clone)", Start.Screen(output, 3));
		Assert.Contains("[Sound] play Home", Start.Printed(output, "wait 4.5"));
		// Back on the main screen the banner cycle goes on (20 s since the start have passed) ...
		var home = Start.Screen(output, 4);
		Assert.Contains("camera: BaseCamera", home);
		Assert.Contains("MainUI", home);
		Assert.Contains("BonusBanner(Clone)", home);
		// ... and at zero the banner's finish tween closes it.
		Assert.DoesNotContain("BonusBanner", Start.Screen(output, 5));
		Assert.DoesNotContain("Exception", output);
	}

	// The game scene on the engine in this process, on a fresh save (the first launch: help open).
	List<string> log;

	void InGame() {
		log = Start.InProcess();
		InGameScene.Register();
		EngineHost.LoadScene("InGame");
		Frames(0.5f);
	}

	static void Frames(float seconds) {
		for (float t = 0; t < seconds; t += 1 / 30f) EngineHost.Frame(1 / 30f);
	}

	public void Dispose() {
		foreach (var root in EngineHost.SceneRoots().ToArray()) UnityEngine.Object.DestroyImmediate(root);
		EngineHost.Output = Console.WriteLine;
	}

	[Fact]
	public void BatteryShellsExplodeOnTheFloorHittingTargetsAroundAndThunderBoltsStrikeTheTarget() {
		InGame();
		InGameSceneManager.Instance.OnTouchGoingOutButton();
		var monsters = GameObject.Find("Island/EnemyHolder").GetComponentsInChildren<TargetController>();
		var battery = UnityEngine.Object.FindObjectOfType<Battery>();
		// Far from the monsters: the shell explodes on the floor and hits nothing.
		battery.Fire(new Vector3(1020, 0, 20));
		Frames(0.1f);
		var shell = battery.transform.GetChild(0);
		Assert.Equal("Bullet(Clone)", shell.name);
		Assert.Equal(9, shell.gameObject.layer);
		Assert.InRange(shell.position.y, 10, 11.1f);
		Frames(1.2f);
		Assert.Contains("[Sound] sfx se105", log);
		Assert.DoesNotContain("[Sound] sfx se109", log);
		Assert.All(monsters, m => Assert.True(m.IsIdle()));
		// On a monster: all five stand within ExplosionRadius and are blown away.
		var target = monsters[0].transform.position;
		battery.Fire(target);
		Frames(1.3f);
		Assert.Equal(2, log.Count(l => l == "[Sound] sfx se105"));
		Assert.Equal(5, log.Count(l => l == "[Sound] sfx se109"));
		Assert.All(monsters, m => Assert.False(m.IsIdle()));
		Assert.Equal(new[] { "Explosion(Clone)", "Explosion(Clone)" }, battery.transform.Cast<Transform>().Select(t => t.name));
		battery.ThunderBolt(target);
		var bolt = battery.transform.GetChild(2);
		Assert.Equal("ThunderBolt(Clone)", bolt.name);
		Assert.True(Vector3.Distance(target, bolt.position) < 0.01f);
		Assert.Equal(9, bolt.gameObject.layer);
		battery.DestroyAllBullet();
		Frames(0.1f);
		Assert.Equal(0, battery.transform.childCount);
	}

	[Fact]
	public void WildAndBonusMonstersTakeTheFirstFreeSpawnPointsUpToTheirCaps() {
		InGame();
		var spowner = UnityEngine.Object.FindObjectOfType<TargetSpowner>();
		var points = GameObject.Find("Island/EnemySpownPositions").transform.Cast<Transform>().Select(t => t.position).ToList();
		var wild = GameObject.Find("Island/EnemyHolder").transform.Cast<Transform>().ToList();
		Assert.All(wild.Zip(points), p => Assert.True(Vector3.Distance(p.First.position, p.Second) < 0.01f));
		Assert.All(wild, m => {
			Assert.Equal("chara01_0(Clone)", m.name);
			Assert.Equal("Target", m.tag);
			Assert.Equal("chara01_0_zombie", m.GetComponentInChildren<MeshRenderer>().material.name);
		});
		Assert.Null(spowner.EnemySpown());

		var item = CollectItemManager.Instance.Get(1, StoryRouteManager.Route.Main);
		var bonus = GameObject.Find("BonusStage/BonusCharacterHolder").transform;
		for (int i = 0; i < 7; i++) spowner.BonusSpown(item);
		Assert.Equal(5, bonus.childCount);
		spowner.BonusHitAction(1);
		spowner.BonusSpown(item);
		spowner.BonusSpown(item);
		Assert.Equal(6, bonus.childCount);
		Assert.Equal(6, bonus.Cast<Transform>().Select(m => m.position).Distinct().Count());
		spowner.BonusClear();
		Frames(0.1f);
		Assert.Equal(0, bonus.childCount);
		// A stage row whose model is missing spawns nothing.
		Assert.Null(spowner.StageSpown(new StageItem(new Entity_Stage.Param { Id = 99, Level = 1, ModelPath = "no_such_stage" })));
	}

	[Fact]
	public void AWalkingMonsterKeepsItsDestinationAndOneStandingStillTakesANewOne() {
		InGame();
		InGameSceneManager.Instance.OnTouchGoingOutButton();
		Frames(0.1f);
		var monster = GameObject.Find("Island/EnemyHolder").GetComponentInChildren<TargetController>();
		var agent = monster.GetComponent<NavMeshAgent>();
		var destination = agent.destination;
		// Walking along x at the agent's speed, 3.5 a second.
		for (int i = 0; i < 30; i++) {
			monster.transform.position += new Vector3(agent.speed / 30, 0, 0);
			EngineHost.Frame(1 / 30f);
		}
		Assert.Equal(destination, agent.destination);
		Frames(0.5f);
		Assert.NotEqual(destination, agent.destination);
	}

	[Fact]
	public void KnockedDownMonstersTurnStockIntoHeldSmallItemsByTheirExpUpToTheLimit() {
		InGame();
		var items = ExpItemManager.Instance;
		var monster = CollectItemManager.Instance.Get(1, StoryRouteManager.Route.Main);
		Assert.Equal(5, items.CountStockItem());
		items.UseStockItem(monster);
		Assert.Equal(4, items.CountStockItem());
		Assert.Equal(3, items.CountPossessionItem(ExpItem.ItemType.Small));
		// A bonus monster adds its exp without using stock.
		items.AddItem(monster);
		Assert.Equal(4, items.CountStockItem());
		Assert.Equal(6, items.CountPossessionItem(ExpItem.ItemType.Small));
		for (int i = 0; i < 5; i++) items.UseStockItem(monster);
		Assert.Equal(0, items.CountStockItem());
		Assert.Equal(18, items.CountPossessionItem(ExpItem.ItemType.Small));
		for (int i = 0; i < 40; i++) items.AddItem(monster);
		Assert.Equal(99, items.CountPossessionItem(ExpItem.ItemType.Small));
	}

	[Fact]
	public void TouchesOnTheScreenContainersReachTheStageButOtherUiTakesThem() {
		InGame();
		var field = new Vector2(375, 700);
		// The help's dimmed overlay covers the screen.
		Assert.True(BaseCameraController.IsTouchOnUi(field));
		OverlayManager.Instance.Close();
		Assert.False(BaseCameraController.IsTouchOnUi(field));
		Assert.False(BaseCameraController.IsTouchOnUi(new Vector2(20, 1100)));
		Assert.False(BaseCameraController.IsTouchOnUi(new Vector2(20, 20)));
		Assert.True(BaseCameraController.IsTouchOnUi(GameObject.Find("GoingOutButton").GetComponent<RectTransform>().ScreenRect.center));
	}

	[Fact]
	public void BonusTimerCountsTenSecondsToZeroAndEndsOnce() {
		var timer = UnityEngine.Object.Instantiate(Popups.BonusTime()).GetComponent<BonusTimer>();
		var text = timer.GetComponentInChildren<Text>();
		int ends = 0;
		timer.OnTimeUp.AddListener(() => ends++);
		Frames(9.9f);
		Assert.Equal(0, ends);
		Assert.Matches("^0\\.[01]\\d$", text.text);
		Frames(0.3f);
		Assert.Equal(1, ends);
		Assert.Equal("0.00", text.text);
		Frames(1);
		Assert.Equal(1, ends);
	}
}

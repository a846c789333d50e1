using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using jp.co.Fentatro.CQGrowApp;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Route = jp.co.Fentatro.CQGrowApp.StoryRouteManager.Route;

/// Level-up evolution, evolution info and story, route choice, ending and restart.
public class ProgressionTests {
	const string ForceLevelUp = "click DebugButton\nclick DebugLevelUpButton\n";

	// A game saved once the first launch's help is closed, then changed.
	static string Saved(Action<PlayData> change) { return SaveData.Saved("wait 0.3\nclick CloseButton", change); }

	// The children an `inspect` of the holder (its n-th) listed.
	static string Children(string output, string holder, int n = 0) {
		return Regex.Match(Start.After(output, "inspect " + holder, n), @"children: (.*)\n").Groups[1].Value;
	}

	[Fact]
	public void ALevelUpLocksTheScreenFadesTheNewLookInAndTheMonsterJoinsTheOthers() {
		// Three of the five stocked items used: two wild monsters on the island.
		var data = Saved(p => p.stockItems.RemoveRange(0, 3));
		var poll = string.Concat(Enumerable.Repeat("wait 0.25\ninspect TargetSpowner/chara01_0(Clone)/Body\ninspect LvUpCamera\ninspect LevelUpText\n", 36));
		var output = Start.InGame(data, "wait 0.3\ninspect Island/EnemyHolder\nclick LargeItemButton\nclick LargeItemButton\nwait 2.5\nshow\n"
			+ "inspect Island/EnemyHolder\n" + poll + "wait 2\nshow\ninspect CharacterHolder\ninspect StageHolder");
		Assert.Equal("chara01_0(Clone), chara01_0(Clone)", Children(output, "Island/EnemyHolder"));
		var locked = Start.Screen(output);
		Assert.Contains("camera: LvUpCamera", locked);
		Assert.Contains("SmallItemButton [button, not interactable]", locked);
		Assert.Contains("GoingOutButton [button, not interactable]", locked);
		// The wild monsters of level 1 are cleared and the refilled stock brings five of level 2.
		Assert.Contains("stock full charge: 5", output);
		Assert.Equal(string.Join(", ", Enumerable.Repeat("chara02_0(Clone)", 5)), Children(output, "Island/EnemyHolder", 1));
		// The camera moves in from z 150 to 20; the second material's alpha rises to 1 and falls again.
		Assert.Contains("LvUpCamera: position (0.0, 8.0, 20.0)", output);
		var alpha = Regex.Matches(output, @"MeshRenderer material chara01_0_(\w+) .* \+ Sprites/Default alpha (-?[\d.]+)")
			.Select(m => (look: m.Groups[1].Value, a: float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture))).ToList();
		int top = alpha.FindIndex(x => x.a >= 1);
		Assert.True(top > 0 && alpha.Take(top).Any(x => x.a < 0.9f && x.look == "zombie"), string.Join(" ", alpha));
		Assert.Contains(alpha.Skip(top), x => x.a < 0.9f && x.look == "normal");
		Assert.Contains("LevelUpText(Clone): position", output);
		Assert.Contains("[Sound] sfx se111", output);
		// Back home the screen unlocks, the evolved monster joins the others and the evolution info opens.
		var after = Start.Screen(output, 1);
		Assert.Contains("camera: BaseCamera", after);
		Assert.Contains("SmallItemButton [button]", after);
		Assert.Contains("CollectionName \"Main monster Lv2\"", after);
		Assert.Equal("chara01_0(Clone)", Children(output, "CharacterHolder"));
		Assert.Equal("stage02_0(Clone)", Children(output, "StageHolder"));
		var saved = SaveData.Read(data);
		Assert.Equal((2, 5), (saved.level, saved.stockItems.Count));
	}

	[Fact]
	public void TheEvolutionInfoClosesOrSharesIntoTheBonusStageAndThenTheStoryPages() {
		var output = Start.InGame(Start.NewData(), "wait 0.3\nclick CloseButton\nwait 0.2\nshow\nclick CloseButton\nwait 0.2\nshow\nclick NextButton\nshow\n"
			+ "click NextButton\nwait 0.5\nshow\n" + ForceLevelUp + "wait 12\nshow\nclick TwitterButton\ninspect EvolutionInfomation\nwait 1\nshow\nwait 17\nshow");
		var info = Start.Screen(output);
		Assert.Contains("CompleteRate \"Completion 0%\"", info);
		Assert.Contains("CollectionName \"Main monster Lv1\"", info);
		Assert.Contains("TwitterButton [button]", info);
		Assert.Contains("LineButton [button]", info);
		// Closing it opens the story view: the level's before-story, "##" between pages; the last page's button closes.
		Assert.Contains("Contents \"Level 1 on the Main route.\"", Start.Screen(output, 1));
		Assert.Matches("Contents \"It wants to grow.\"\\n\\s+NextButton \\[button\\]\\n\\s+Text \"Close\"", Start.Screen(output, 2));
		Assert.DoesNotContain("StoryView", Start.Screen(output, 3));
		// After the next level-up a completed share shrinks the info to nothing and starts the bonus stage ...
		Assert.Contains("CompleteRate \"Completion 10%\"", Start.Screen(output, 4));
		Assert.Contains("[SocialSharer] share Twitter done", output);
		Assert.Contains("EvolutionInfomation(Clone): position (375.0, 667.0, 0.0) rotation (0.0, 0.0, 0.0) scale (0.0, 0.0, 0.0)", output);
		Assert.Contains("camera: BonusCamera", Start.Screen(output, 5));
		// ... whose end closes it (and nothing of the first, closed info) and opens the story.
		var story = Start.Screen(output, 6);
		Assert.Contains("camera: BaseCamera", story);
		Assert.DoesNotContain("EvolutionInfomation", story);
		Assert.Contains("Contents \"Level 2 on the Main route.\"", story);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TheBranchingLevelOpensTheRouteChoiceWhichARestartReopensAndTheAnswerSetsTheRoute() {
		var data = Saved(p => { p.level = 3; p.clearedRoute.Add(Route.Route1); });
		var first = Start.InGame(data, "wait 0.3\n" + ForceLevelUp + "wait 12\nshow");
		Assert.Contains("StoryRouteView(Clone)\n        Contents \"Your monster has grown strong.\"", Start.Screen(first));
		var saved = SaveData.Read(data);
		Assert.True(saved.level == 4 && saved.isRouteSelecting && saved.productTimers[ExpItem.ItemType.Small].IsSuspend());

		var output = Start.InGame(data, "wait 0.3\nshow\nclick NextButton\nshow\nclick NextButton\nwait 0.5\nshow\nclick Answer2Button\nshow\n"
			+ "click Answer1Button\nwait 0.5\nshow\ninspect StageHolder");
		Assert.Contains("Contents \"Your monster has grown strong.\"", Start.Screen(output));
		Assert.Contains("Contents \"Now it must choose its path.\"", Start.Screen(output, 1));
		// The first question; Route1, already cleared, carries a stamp.
		var question = Start.Screen(output, 2);
		Assert.Contains("Question \"A storm is coming. What will you do?\"", question);
		Assert.Matches("Answer1Button \\[button\\]\\n\\s+Text \"Fight\"\\n\\s+ClearStamp\\n\\s+Answer2Button \\[button\\]\\n\\s+Text \"Run\"\\n(?!\\s+ClearStamp)", question);
		var second = Start.Screen(output, 3);
		Assert.Contains("Question \"Where will you run?\"", second);
		Assert.Contains("Text \"Hide in the forest\"", second);
		Assert.Contains("Text \"Cross the sea\"", second);
		Assert.DoesNotContain("ClearStamp", second);
		// Answer 3 is Route2: the evolution info shows its monster and the stage is the route's.
		Assert.Contains("CollectionName \"Route2 monster Lv4\"", Start.Screen(output, 4));
		Assert.Equal("stage04_2(Clone)", Children(output, "StageHolder"));
		saved = SaveData.Read(data);
		Assert.True(saved.storyRoute == Route.Route2 && !saved.isRouteSelecting && !saved.productTimers[ExpItem.ItemType.Small].IsSuspend());
	}

	[Fact]
	public void TheLastSideRouteEndsWithTheAllClearAndRestartsKeepingTheClearedMonsters() {
		var data = Saved(p => { p.level = 4; p.storyRoute = Route.Route3; p.clearedRoute.AddRange(new[] { Route.Route1, Route.Route2 }); p.clearCount = 2; });
		// Holding a scrolling text speeds it up.
		var output = Start.InGame(data, "wait 0.3\n" + ForceLevelUp + "wait 2.5\nshow\npress ClearScrollMessage\nwait 9\nshow\npress AllClearScrollMessage\n"
			+ "wait 15\nshow\ninspect CharacterHolder\ninspect StageHolder");
		Assert.Contains("[Analytics] clear / all / all / 3", output);
		var ending = Start.Screen(output);
		Assert.Contains("EndingImage <ending3>", ending);
		Assert.Contains("Text \"The monster sailed beyond the sea.\\nThe end.\"", ending);
		var allClear = Start.Screen(output, 1);
		Assert.Contains("EndingImage <ending4>", allClear);
		Assert.Contains("Text \"Every road has been walked.\\nThank you for playing!\"", allClear);
		Assert.Contains("AutoClose", output);
		// After an all clear the restart goes straight to the evolution info of level 1.
		var restart = Start.Screen(output, 2);
		Assert.DoesNotContain("Ending", restart);
		Assert.DoesNotContain("ClearInfomation", restart);
		Assert.Contains("CollectionName \"Main monster Lv1\"", restart);
		Assert.Contains("LargeCount \"03\"", restart);
		Assert.Equal("chara04_1(Clone), chara04_2(Clone), chara04_3(Clone)", Children(output, "CharacterHolder"));
		Assert.Equal("stage01_0(Clone)", Children(output, "StageHolder"));
		var saved = SaveData.Read(data);
		Assert.Equal((1, Route.Main, 3), (saved.level, saved.storyRoute, saved.clearCount));
		Assert.Equal(new[] { Route.Route1, Route.Route2, Route.Route3 }, saved.clearedRoute);
	}

	[Fact]
	public void AnEndingCutShortResumesOnTheNextLaunchAndEndsWithTheClearInfo() {
		var data = Saved(p => { p.level = 4; p.storyRoute = Route.Route1; });
		Start.InGame(data, "wait 0.3\n" + ForceLevelUp + "wait 2.5");
		var saved = SaveData.Read(data);
		Assert.Equal((5, 1), (saved.level, saved.clearCount));
		Assert.Equal(new[] { Route.Route1 }, saved.clearedRoute);

		var output = Start.InGame(data, "wait 2.5\nshow\npress ClearScrollMessage\nwait 15\nshow\nclick CloseButton\nwait 0.3\nshow");
		var ending = Start.Screen(output);
		Assert.Contains("EndingImage <ending1>", ending);
		Assert.Contains("Text \"The monster became king of the island.\\nThe end.\"", ending);
		Assert.Contains("Infomation \"Route cleared! Your monster starts a new journey.\"", Start.Screen(output, 1));
		Assert.Contains("CollectionName \"Main monster Lv1\"", Start.Screen(output, 2));
		saved = SaveData.Read(data);
		Assert.Equal((1, Route.Main, 1), (saved.level, saved.storyRoute, saved.clearCount));
	}

	// Rules, through the game's own classes in this process.

	[Fact]
	public void TheBranchingLevelMarksTheChoiceAndClearsCountOnceEachRoute() {
		var made = new List<GameObject>();
		try {
			Start.Add<MasterDataManager>(made);
			Start.Add<CGoogleAnalytics>(made);
			var level = Start.Add<GameLevelManager>(made);
			var routes = Start.Add<StoryRouteManager>(made);
			EngineHost.Frame(0.03f);
			level.AddExp(10);
			level.AddExp(10);
			Assert.False(routes.isRouteSelecting);
			level.AddExp(10);
			Assert.True(level.IsMultiRouteStartLevel() && routes.isRouteSelecting);
			routes.SetRoute(Route.Route2);
			Assert.False(routes.isRouteSelecting);
			level.AddExp(10);
			Assert.True(level.IsMaxLevel() && !routes.isRouteSelecting);
			// A route cleared twice counts twice but is listed once; Main is not needed for the all clear.
			routes.Clear();
			routes.Clear();
			Assert.Equal(2, routes.clearCount);
			Assert.Equal(new[] { Route.Route2 }, routes.clearedRoute);
			foreach (var r in new[] { Route.Route1, Route.Route3 }) {
				Assert.False(routes.IsAllClear());
				routes.SetRoute(r);
				routes.Clear();
			}
			Assert.True(routes.IsAllClear() && !routes.IsClear(Route.Main));
			// The restart goes back to Main and keeps what is cleared.
			routes.Reset();
			level.Reset();
			Assert.Equal((Route.Main, 4, 1), (routes.storyRoute, routes.clearCount, level.Level));
			Assert.True(routes.IsAllClear());
		} finally {
			foreach (var go in made) UnityEngine.Object.DestroyImmediate(go);
		}
	}

	// Opens a route select panel, presses answers by their place in the layout shown and tells the question
	// and stamps ("+" stamped) seen before the last press, and the route it fixed.
	static string Choose(params int[] presses) {
		var panel = UnityEngine.Object.Instantiate(Popups.StoryRouteSelectPanel());
		var view = panel.GetComponent<StoryRouteSelectPopUpViewManager>();
		view.isPlayCloseSFX = false;
		string route = "none", seen = "";
		view.OnFixRoute.AddListener(r => route = r.ToString());
		EngineHost.Frame(0.03f);
		var layout = panel.transform.Cast<Transform>().Single(t => t.gameObject.activeSelf);
		foreach (var press in presses) {
			var buttons = layout.GetComponentsInChildren<Button>();
			seen = layout.GetComponentInChildren<Text>().text + " " + string.Concat(buttons.Select(b => b.transform.Find("ClearStamp").gameObject.activeSelf ? "+" : "-"));
			buttons[press].onClick.Invoke();
		}
		EngineHost.Frame(0.03f);
		Assert.True(panel == null);
		return seen + " " + route;
	}

	[Fact]
	public void TheRouteSelectMapsAnswersToRoutesWithTwoQuestionsOrOneOfThree() {
		var made = new List<GameObject>();
		Start.Add<MasterDataManager>(made);
		var texts = (Dictionary<string, string>)typeof(LanguageMaster).GetField("_dic", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MasterDataManager.Instance.Language);
		var question2 = texts["question2"];
		try {
			Start.Add<GameLevelManager>(made);
			Start.Add<StoryRouteManager>(made).clearedRoute.AddRange(new[] { Route.Route2, Route.Route3 });
			const string first = "A storm is coming. What will you do?";
			// The second answer is stamped once both routes it leads to are cleared.
			Assert.Equal(first + " -+ Route1", Choose(0));
			Assert.Equal("Where will you run? ++ Route2", Choose(1, 0));
			Assert.Equal("Where will you run? ++ Route3", Choose(1, 1));
			texts["question2"] = "";
			Assert.Equal(first + " -++ Route1", Choose(0));
			Assert.Equal(first + " -++ Route2", Choose(1));
			Assert.Equal(first + " -++ Route3", Choose(2));
		} finally {
			texts["question2"] = question2;
			foreach (var go in made) UnityEngine.Object.DestroyImmediate(go);
		}
	}
}

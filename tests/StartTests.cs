using System.Collections.Generic;
using System.IO;
using System.Linq;
using jp.co.Fentatro.CQGrowApp;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// The title screen, starting the game and the first launch (the start's own jobs).
public class StartTests {
	[Fact]
	public void TitleLoadsThenShowsTapToStartWithArtForTheScreen() {
		// Screen 0 is taken mid-load and screen 1 after 3 s in total.
		var output = Start.Run(Start.NewData(), "wait 0.5\nshow\nwait 2.5\nshow");
		Assert.Contains("[Sound] play Title", output);
		Assert.Contains("loading end...", output);
		var loading = Start.Screen(output, 0);
		Assert.Matches("Loading \"[0-9]+%\"", loading);
		Assert.DoesNotContain("Tap to start", loading);
		var ready = Start.Screen(output, 1);
		Assert.Contains("Tap to start", ready);
		// The default 750×1334 screen gets the 16:9 art, and the 1080×2160 screen gets the plain
		// Title art.
		Assert.Contains("Title <Title16_9>", ready);
		Assert.DoesNotContain("Loading", ready);

		var wide = Start.Screen(Start.Run(Start.NewData(), "show", "--screen", "1080x2160"));
		Assert.Contains("Title <Title>", wide);
	}

	[Fact]
	public void FirstLaunchTapOpensTheOpeningThenTheGameAndALaterLaunchGoesStraightIn() {
		var data = Start.NewData();
		// The first tap comes before "tap to start" and is ignored. The opening is held, then the
		// close button is pressed and released.
		var output = Start.Run(data, "click TouchScreen\nshow\nwait 2.5\nclick TouchScreen\nshow\npress Opening\nwait 6\nshow\npress CloseButton\nrelease CloseButton");
		// A tap before "tap to start" does nothing.
		Assert.DoesNotContain("Opening", Start.Screen(output, 0));
		Assert.Contains("Long ago, a small monster", Start.Screen(output, 1));
		Assert.Contains("scene: InGame", Start.Screen(output, 2));

		// The second launch skips the opening and the help.
		output = Start.Run(data, "wait 2.5\nclick TouchScreen\nwait 2\nshow");
		Assert.DoesNotContain("Long ago", output);
		var screen = Start.Screen(output);
		Assert.Contains("scene: InGame", screen);
		Assert.DoesNotContain("Help", screen);
	}

	[Fact]
	public void HelpPagesFollowAndClosingTheLastEndsTheFirstLaunch() {
		var data = Start.NewData();
		var output = Start.InGame(data, "wait 0.5\nshow\nclick NextButton\nwait 1\nshow\nclick NextButton\nwait 1\nshow\npress CloseButton\nrelease CloseButton\nwait 0.5\nshow");
		var first = Start.Screen(output, 0);
		Assert.Equal(3, Start.Count(first, "HelpItem(Clone)"));
		Assert.Contains("PrevButton [button, not interactable]", first);
		Assert.Matches(@"Markers\s+Marker\(Clone\)\s+On\s+Off \[hidden\]", first);
		var second = Start.Screen(output, 1);
		Assert.Contains("PrevButton [button]", second);
		var last = Start.Screen(output, 2);
		Assert.Contains("NextButton [button, not interactable]", last);
		// The marker of the shown page is the only one lit.
		Assert.Equal(2, Start.Count(last, "On [hidden]"));
		// The lit marker is the last one, just above the debug menu.
		Assert.Matches(@"On\s+Off \[hidden\]\s+DebugMenu", last);

		var evolution = Start.Screen(output, 3);
		Assert.DoesNotContain("Help", evolution);
		// Closing the last help page shows the book at its empty start.
		Assert.Contains("CompleteRate \"Completion 0%\"", evolution);
		Assert.Contains("CollectionName \"Main monster Lv1\"", evolution);

		// A later start does not show the help.
		Assert.DoesNotContain("Help(Clone)", Start.InGame(data, "show"));
	}

	// The paged popups, on the engine in this process.

	[Fact]
	public void PagedPopupsCloseOnceFromTheLastPageAndASinglePageStaysPut() {
		var log = Start.InProcess();
		var made = new List<GameObject>();
		try {
			Start.Add<MasterDataManager>(made);
			Start.Add<AudioManager>(made);
			Start.Add<ResourceManager>(made);
			var help = UnityEngine.Object.Instantiate(Popups.Help());
			made.Add(help);
			var manager = help.GetComponent<Help>();
			// Every page gets a close button, not only the last.
			Start.SetField(manager, "enableCloseButtonAllPage", true);
			int closed = 0;
			manager.OnClose.AddListener(() => closed++);
			EngineHost.Frame(1 / 30f);
			var buttons = help.GetComponentsInChildren<PopUpScrollViewItem>().Select(page => page.closeButton.gameObject).ToArray();
			Assert.Equal(3, buttons.Count(button => button.activeSelf));
			int before = log.Count;
			// A pointer-up on the last page's close button.
			ExecuteEvents.Execute(buttons[2], new PointerEventData(null), ExecuteEvents.pointerUpHandler);
			// One close and one sound per tap.
			Assert.Equal(1, closed);
			Assert.Equal(1, log.Skip(before).Count(line => line.StartsWith("[Sound] sfx")));

			var view = Start.Add<RectTransform>(made, "OnePage");
			var snap = view.gameObject.AddComponent<SnapScrollRect>();
			snap.content = Start.Add<RectTransform>(made, "Content");
			snap.content.SetParent(view, false);
			snap.horizontal = true;
			snap.vertical = false;
			snap.HorizontalPages = 1;
			int updates = 0;
			snap.OnUpdateSelect.AddListener((h, v) => updates++);
			EngineHost.Frame(1 / 30f);
			// Scrolling to the page already shown answers false.
			Assert.False(snap.Scroll(0, 0));
			for (int i = 0; i < 10; i++) EngineHost.Frame(1 / 30f);
			// It also fires no select update.
			Assert.Equal(0, updates);
		} finally {
			foreach (var go in made) UnityEngine.Object.DestroyImmediate(go);
			EngineHost.Output = System.Console.WriteLine;
		}
	}
}

using System.IO;
using Xunit;

/// The title screen, starting the game and the first launch (the start's own jobs).
public class StartTests {
	[Fact]
	public void TitleLoadsThenShowsTapToStartWithArtForTheScreen() {
		var output = Start.Run(Start.NewData(), "wait 0.5\nshow\nwait 2.5\nshow");
		Assert.Contains("[Sound] play Title", output);
		Assert.Contains("loading end...", output);
		var loading = Start.Screen(output, 0);
		Assert.Matches("Loading \"[0-9]+%\"", loading);
		Assert.DoesNotContain("Tap to start", loading);
		var ready = Start.Screen(output, 1);
		Assert.Contains("Tap to start", ready);
		Assert.Contains("Title <Title16_9>", ready);
		Assert.DoesNotContain("Loading", ready);

		var wide = Start.Screen(Start.Run(Start.NewData(), "show", "--screen", "1080x2160"));
		Assert.Contains("Title <Title>", wide);
	}

	[Fact]
	public void FirstLaunchTapOpensTheOpeningThenTheGameAndALaterLaunchGoesStraightIn() {
		var data = Start.NewData();
		var output = Start.Run(data, "click TouchScreen\nshow\nwait 2.5\nclick TouchScreen\nshow\npress Opening\nwait 6\nshow\npress CloseButton\nrelease CloseButton");
		// A tap before "tap to start" does nothing.
		Assert.DoesNotContain("Opening", Start.Screen(output, 0));
		Assert.Contains("Long ago, a small monster", Start.Screen(output, 1));
		Assert.Contains("scene: InGame", Start.Screen(output, 2));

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
		Assert.Matches(@"On\s+Off \[hidden\]\s+DebugMenu", last);

		var evolution = Start.Screen(output, 3);
		Assert.DoesNotContain("Help", evolution);
		Assert.Contains("CompleteRate \"Completion 0%\"", evolution);
		Assert.Contains("CollectionName \"Main monster Lv1\"", evolution);

		Assert.DoesNotContain("Help(Clone)", Start.InGame(data, "show"));
	}
}

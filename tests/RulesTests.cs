/*
 * Checks three game classes on their own, each on a new instance with no scene: a timer that stops
 * counting while suspended, the language table's paged and single-text lookups, and the page index
 * of a paging scroll view.
 */
using System;
using jp.co.Fentatro.CQGrowApp;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using Xunit;

/// The rules the jobs rest on, through the game's own classes.
public class RulesTests {
	[Fact]
	public void GameTimerFreezesWhileSuspendedAndContinuesOnResume() {
		var timer = new GameTimer();
		// Setting the start 30 s back before suspending makes the frozen total about 30 s; the
		// 29.9 to 30.5 range allows for clock time passing during the test.
		timer.time = DateTime.Now.AddSeconds(-30);
		timer.Suspend();
		Assert.True(timer.IsSuspend());
		// While suspended the start time no longer counts.
		timer.time = DateTime.Now.AddSeconds(-1000);
		Assert.InRange(timer.GetTotalSeconds(), 29.9, 30.5);
		// Resume shifts the start time, so now minus time is again about 30 s, not 1000.
		timer.Resume();
		Assert.False(timer.IsSuspend());
		Assert.InRange(timer.GetTotalSeconds(), 29.9, 30.5);
		Assert.InRange((DateTime.Now - timer.time).TotalSeconds, 29.9, 30.5);
	}

	[Fact]
	public void LanguageMasterSplitsPagesAndAnswersNullForUnknownKeys() {
		var language = new LanguageMaster();
		language.Init();
		Assert.Equal(new[] { "Your monster has grown strong.", "Now it must choose its path." }, language.getPagedText("route_select_story"));
		Assert.Equal("Next", language.getText("next_button_name"));
		Assert.Null(language.getText("no_such_key"));
		Assert.Throws<NullReferenceException>(() => language.getPagedText("no_such_key"));
	}

	[Fact]
	public void SnapScrollRectKeepsPagesWithinBounds() {
		var go = new GameObject("Book");
		go.AddComponent<RectTransform>();
		var scroll = go.AddComponent<SnapScrollRect>();
		scroll.horizontal = true;
		scroll.HorizontalPages = 4;
		Assert.False(scroll.isScrollablePrev());
		// With 4 pages the valid indexes are 0 to 3; scrolling to 3 succeeds and leaves no next
		// page.
		Assert.True(scroll.Scroll(3, 0));
		Assert.False(scroll.isScrollableNext());
		// An index past the last page is ignored and the page stays.
		Assert.False(scroll.Scroll(4, 0));
		Assert.Equal(3, scroll.hIndex);
		scroll.ScrollHorizontal(true);
		Assert.Equal(3, scroll.hIndex);
		scroll.ScrollHorizontal(false);
		Assert.Equal(2, scroll.hIndex);
		Assert.True(scroll.isScrollablePrev());
		UnityEngine.Object.DestroyImmediate(go);
	}
}

/*
 * Tests ads, analytics, sharing, screen capture and conversion tracking in two ways. The first
 * group runs the game through Start.InGame with a command script (wait, click, drag, press, show)
 * against a data folder and matches the text log it returns, often through Ordered so that lines
 * must come in sequence; Start.Screen picks the n-th shown screen and SaveData reads the saved
 * game back. The second group builds components on the engine in this process, runs frames with
 * Pump until a condition holds, and destroys the objects with Gone in a finally block.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Astro.Ads;
using Astro.Social;
using jp.co.Fentatro.CQGrowApp;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Ads, analytics, screen capture, social sharing and conversion tracking.
public class ServicesTests {
	/// <summary>
	/// Log prefix of the interstitial unit that the game requests; the AdMob test counts its load,
	/// show and close lines.
	/// </summary>
	const string Unit = "[AdMob] interstitial ca-app-pub-0000000000000000/ApplicationStartInst";
	/// <summary>
	/// The test-device list logged after each ad's "loaded"; appending it to a unit prefix makes
	/// Ordered match the whole load line.
	/// </summary>
	const string Devices = "(test ad for SIMULATOR, TEST_DEVICE_ID_1, TEST_DEVICE_ID_2, TEST_DEVICE_ID_3, TEST_DEVICE_ID_4, TEST_DEVICE_ID_5, TEST_DEVICE_ID_6)";

	/// A saved game whose first launch has ended (help closed), so the next start is a normal boot.
	static string Booted() { return Start.NewDataAfter("wait 0.3\nclick CloseButton\nwait 0.3"); }

	/// <summary>
	/// Each line is regex-escaped and the lines are joined by [\s\S]*, which also spans newlines;
	/// for lines a and b the pattern is a[\s\S]*b, so a log holding b only before a fails.
	/// </summary>
	static void Ordered(string output, params string[] lines) {
		Assert.Matches(string.Join("[\\s\\S]*", lines.Select(Regex.Escape)), output);
	}

	/// <summary>
	/// Width and height sit at bytes 16 and 20 of a PNG, after the 8-byte signature and the IHDR
	/// chunk's length and type, each as a big-endian 32-bit integer.
	/// </summary>
	static (int, int) PngSize(string path) {
		var bytes = File.ReadAllBytes(path);
		return (BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)));
	}

	[Fact]
	public void AdsManagerShowsEachStagesBannerHidesItUnderOverlaysAndItsVideoStartsTheBonusStage() {
		var data = Start.NewData();
		var first = Start.InGame(data, "wait 0.3\nshow\nclick CloseButton\nwait 0.3");
		// First launch: every controller is initialised, but no banner is shown.
		Assert.Contains("[AMoAd] load ShimaFooterBanner", first);
		Assert.Contains("[UnityAds] init UnityAds", first);
		Assert.DoesNotContain("shown at Bottom", first);
		Assert.DoesNotContain("HomeHeaderBanner", Start.Screen(first));

		// Setting the video timer 400 s back means the saved interval has already passed; the last
		// assertion shows it was reset and saved.
		SaveData.Change(data, save => save.smallExpItemZeroAdsTimer.time = DateTime.Now.AddSeconds(-400));
		// Six full-width drags, x from 0 to 750, at heights spreading out from 667, the middle of
		// the 1334-high screen.
		var drags = string.Concat(new[] { 667, 567, 767, 467, 867, 367 }.Select(y => "drag 0 " + y + " 750 " + y + "\n"));
		var output = Start.InGame(data, "wait 0.3\nshow\nclick GoingOutButton\nwait 0.5\nshow\n" + drags + "wait 0.3\nshow\nclick PlayButton\nwait 1.5\nshow");
		// This is the folder's second launch, and the start interstitial's key counts 1 toward its
		// maxCount of 2.
		Assert.Contains("InterStitial key[ApplicationStartInst] maxCount:2   :  count:1", output);
		Ordered(output, "[AdMob] banner ca-app-pub-0000000000000000/HomeFooterBanner shown at Bottom", "> wait 0.3");
		Assert.Contains("HomeHeaderBanner", Start.Screen(output, 0));
		// Start.After cuts the log to what follows the command, so this order is checked only for
		// the outing.
		Ordered(Start.After(output, "click GoingOutButton"), "HomeFooterBanner hidden", "[AMoAd] show ShimaFooterBanner");
		Assert.DoesNotContain("HomeHeaderBanner", Start.Screen(output, 1));
		// The last wild monster down after the saved interval opens the video panel; the overlay hides the banners.
		Assert.Contains("AdsMovieSmallExpItem(Clone)", Start.Screen(output, 2));
		// From the first drag on, both banners are hidden before the next shown screen, which
		// holds the video panel.
		Ordered(Start.After(output, "drag 0 667 750 667"), "[AMoAd] hide ShimaFooterBanner", "HomeFooterBanner hidden", "> show");
		// The bonus stage music comes after the video reports complete.
		Ordered(Start.After(output, "click PlayButton"), "[UnityAds] video start UnityAds", "[UnityAds] video complete UnityAds", "[Sound] play Bonus");
		Assert.Contains("camera: BonusCamera", Start.Screen(output, 3));
		// The reset timer went into the save.
		Assert.InRange(SaveData.Read(data).smallExpItemZeroAdsTimer.GetTotalSeconds(), 0, 60);
	}

	[Fact]
	public void AdMobBannerStartsHiddenAtTheBottomAndOneInterstitialServesAllAndIsRequestedAgainAfterClosing() {
		var data = Booted();
		// Booted made the first launch and this the second; only the third run's log is kept,
		// where the start interstitial's count reaches 2.
		Start.InGame(data, "wait 0.1");
		var output = Start.InGame(data, "wait 1.5");
		var banner = "[AdMob] banner ca-app-pub-0000000000000000/HomeFooterBanner";
		Ordered(output, banner + " 320x50 at Bottom", banner + " loaded " + Devices, banner + " hidden", banner + " shown at Bottom");
		// Five interstitial controllers, one request (the first's unit) until it closes.
		Assert.Equal(2, Start.Count(output, Unit + " load\n"));
		// Equal counts mean no interstitial line names any other unit.
		Assert.Equal(Start.Count(output, "[AdMob] interstitial"), Start.Count(output, Unit));
		Ordered(output, "InterStitial key[ApplicationStartInst] maxCount:2   :  count:2", Unit + " loaded " + Devices,
			Unit + " shown", Unit + " closed", Unit + " destroyed", Unit + " load\n", Unit + " loaded " + Devices);
		Assert.Equal(1, Start.Count(output, Unit + " shown"));
	}

	[Fact]
	public void PublishCheckersEnablePublishingAtStart() {
		var data = Booted();
		var output = Start.InGame(data, "wait 0.1\nshow");
		// The ads checker's event initialised the ad manager's controllers, and the sub menu offers the games.
		Assert.Contains("[AndC] load TriggerInst", output);
		Assert.Contains("GameButton [button]", Start.Screen(output));
		// The review checker lets the review manager count this visit.
		Assert.Equal("i1", SaveData.Prefs(data)["key_access_count"]);
	}

	[Fact]
	public void AnalyticsReceivesEveryTrackingCallWithItsCategoryActionLabelAndValue() {
		// Expected tracking order: boot, end of help, the LINE share from the evolution info, then
		// the stage clear of a forced level-up, whose value is 2.
		var output = Start.InGame(Start.NewData(), "wait 0.3\nclick CloseButton\nwait 0.3\nclick LineButton\nwait 0.3\nclick DebugButton\nclick DebugLevelUpButton\nwait 1.5");
		Ordered(output, "[Analytics] boot / initial / boot / 0", "[Analytics] boot / helpend / helpend / 0",
			"[Analytics] evolution / line / button / 0", "[Analytics] stageclear / stage / stage / 2");
	}

	[Fact]
	public void SharingCapturesTheMonsterIntoTheCacheOnceAndReusesTheSnsImage() {
		var data = Start.NewData();
		var cache = Path.Combine(data, "cache");
		Directory.CreateDirectory(cache);
		// Planted before the first launch so that its removal can be checked.
		File.WriteAllText(Path.Combine(cache, "stale.png"), "old");
		var output = Start.InGame(data, "wait 0.3\nclick CloseButton\nwait 0.3\nclick LineButton\nwait 0.5");
		// The first launch emptied the cache; both looks were captured at the screen's size, then shared once.
		Assert.False(File.Exists(Path.Combine(cache, "stale.png")));
		Assert.Equal((750, 1334), PngSize(Path.Combine(cache, "collection_item_10.png")));
		Assert.Equal((750, 1334), PngSize(Path.Combine(cache, "complete_collection_item_10.png")));
		// Matching the whole line, text and image path, exactly once shows a single share carrying
		// the plain capture.
		Assert.Equal(1, Start.Count(output, "[SocialSharer] share Line: My monster evolved! [" + Path.Combine(cache, "collection_item_10.png") + "]"));

		// An existing capture is kept; the SNS image is written from SNS/<id> once, then reused.
		File.WriteAllText(Path.Combine(cache, "complete_collection_item_10.png"), "kept");
		File.Delete(Path.Combine(cache, "collection_item_10.png"));
		output = Start.InGame(data, "click SubMenuButton\nwait 0.6\nclick CollectionBookButton\nwait 0.3\nclick LineButton\nwait 0.3\nclick TwitterButton\nwait 0.3");
		Assert.Equal("kept", File.ReadAllText(Path.Combine(cache, "complete_collection_item_10.png")));
		Assert.Equal((750, 1334), PngSize(Path.Combine(cache, "collection_item_10.png")));
		var sns = Path.Combine(cache, "sns_item_10.png");
		// 4x4, not the 750x1334 of a screen capture, so this image has another source.
		Assert.Equal((4, 4), PngSize(sns));
		// Replacing it with text makes reuse visible: the next run shares the same path and the
		// text stays.
		File.WriteAllText(sns, "kept");
		output = Start.InGame(data, "click SubMenuButton\nwait 0.6\nclick CollectionBookButton\nwait 0.3\nclick TwitterButton\nwait 0.3");
		Assert.Contains("[" + sns + "]", output);
		Assert.Equal("kept", File.ReadAllText(sns));
	}

	[Fact]
	public void ShareBannerSharesTheSpawnableMonsterAndShareButtonsEnableTogether() {
		var data = Booted();
		// Opens and closes the collection book, waits 20 s, clicks the bonus banner and shares
		// from its panel via LINE.
		var output = Start.InGame(data, "click SubMenuButton\nwait 0.6\nclick CollectionBookButton\nwait 0.3\nshow\nclick BookCloseButton\nwait 20\nclick BonusBanner\nwait 0.3\nshow\nclick LineButton\nwait 0.5");
		var book = Start.Screen(output, 0);
		// The current stage's page shares; a locked page has both buttons off; Facebook is hidden everywhere.
		Assert.Matches(@"TwitterButton \[button\][\s\S]*LineButton \[button\]", book);
		Assert.Matches(@"TwitterButton \[button, not interactable\]\s+Text ""Twitter""\s+LineButton \[button, not interactable\]", book);
		Assert.DoesNotContain("FacebookButton", book);
		var panel = Start.Screen(output, 1);
		Assert.Contains("SharePanel(Clone)", panel);
		Assert.DoesNotContain("FacebookButton", panel);
		// The bonus stage music follows the share's done report.
		Ordered(Start.After(output, "click LineButton"), "[Analytics] bonusstage / line / button / 0",
			"[SocialSharer] share Line: ", "[" + Path.Combine(data, "cache", "collection_item_10.png") + "]",
			"[SocialSharer] share Line done", "[Sound] play Bonus");
	}

	[Fact]
	public void CatsSendsTheConversionThroughTheAndroidBridgeAtStart() {
		// A fresh folder and a short wait suffice: the conversion is sent at start through these
		// Android bridge calls, in this order.
		var output = Start.InGame(Start.NewData(), "wait 0.1");
		Ordered(output, "[Android] com.unity3d.player.UnityPlayer.currentActivity", "[Android] currentActivity.getApplicationContext()",
			"[Android] new jp.co.cats.android.CatsAdManager(getApplicationContext)", "[Android] jp.co.cats.android.CatsAdManager.sendConversion()");
	}

	// The rules, on the engine in this process.

	static void Pump(Func<bool> until) {
		// Runs frames of 1/30 s with 10 ms sleeps until the condition holds or 5 s of wall time
		// pass; it does not fail on timeout, so the assertions after it must catch a condition
		// that never came true.
		for (var end = DateTime.Now.AddSeconds(5); !until() && DateTime.Now < end; Thread.Sleep(10)) EngineHost.Frame(1 / 30f);
	}

	static void Gone(params UnityEngine.Object[] objects) {
		foreach (var o in objects) UnityEngine.Object.DestroyImmediate(o);
		// Restores the console as the engine's output for the following tests.
		EngineHost.Output = Console.WriteLine;
	}

	static GameObject Child(GameObject parent, string name) {
		var go = new GameObject(name);
		// With false the child keeps its local transform rather than its world position.
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	[Fact]
	public void InterstitialShowsOnEveryNthCallOfItsKeyCountingAcrossRunsAndNeverForAnUnlistedKey() {
		var log = Start.InProcess();
		var masters = new GameObject("MasterDataManager").AddComponent<MasterDataManager>();
		var checker = new GameObject("AdsPublishChecker").AddComponent<AdsPublishChecker>();
		var root = new GameObject("AdsManager");
		// Kept inactive while the keyed children and AdsManager are added, so their setup runs on
		// SetActive(true), after all three controllers exist.
		root.SetActive(false);
		foreach (var key in new[] { "PopUpCloseInst", "TriggerInst", "Unlisted" }) Child(root, key).AddComponent<AndCController>();
		var ads = root.AddComponent<AdsManager>();
		try {
			root.SetActive(true);
			// Waits until Unlisted, the last controller, has loaded before any ShowInst call.
			Pump(() => log.Contains("[AndC] load Unlisted"));
			// Seven rounds over three keys; PopUpCloseInst shows on every third call (calls 3 and
			// 6), TriggerInst on every call, Unlisted never.
			for (int i = 0; i < 7; i++) foreach (var key in new[] { "PopUpCloseInst", "TriggerInst", "Unlisted" }) ads.ShowInst(key);
			Assert.Equal(2, log.Count(l => l == "[AndC] show PopUpCloseInst"));
			Assert.Equal(7, log.Count(l => l == "[AndC] show TriggerInst"));
			Assert.DoesNotContain("[AndC] show Unlisted", log);
			Assert.False(PlayerPrefs.HasKey("Unlisted"));
			// The count is kept: after a restart the next two calls make the third.
			EngineHost.DataFolder = EngineHost.DataFolder;
			ads.ShowInst("PopUpCloseInst");
			Assert.Equal(2, log.Count(l => l == "[AndC] show PopUpCloseInst"));
			ads.ShowInst("PopUpCloseInst");
			Assert.Equal(3, log.Count(l => l == "[AndC] show PopUpCloseInst"));
		} finally { Gone(root, masters.gameObject, checker.gameObject); }
	}

	[Fact]
	public void OnIosTheAdUnitAndTheReviewPageAreTheIosOnes() {
		var log = Start.InProcess();
		var masters = new GameObject("MasterDataManager").AddComponent<MasterDataManager>();
		var go = new GameObject("IosAds");
		go.SetActive(false);
		var admob = go.AddComponent<AdMobController>();
		// The fields are set while the object is inactive, so the controller has both unit ids and
		// an empty test-device list when it wakes.
		Start.SetField(admob, "androidAdId", "android-unit");
		Start.SetField(admob, "iOSAdId", "ios-unit");
		Start.SetField(admob, "testDevices", new List<string>());
		var review = go.AddComponent<ReviewManager>();
		// Switched before activation and put back in finally, so the following tests run as
		// Android again.
		EngineHost.Platform = RuntimePlatform.IPhonePlayer;
		try {
			go.SetActive(true);
			EngineHost.Frame(1 / 30f);
			// Init picks the iOS unit for the banner, and ReviewDone(false) opens the iOS store
			// page.
			admob.Init();
			review.ReviewDone(false);
			Assert.Contains("[AdMob] banner ios-unit 320x50 at Bottom", log);
			Assert.Contains("[Application] OpenURL itms-apps://itunes.apple.com/app/id000000000", log);
		} finally {
			EngineHost.Platform = RuntimePlatform.Android;
			Gone(go, masters.gameObject);
		}
	}

	[Fact]
	public void SocialSharerRelaysDoneAndCancelOnlyToTheNetworkThatShared() {
		var log = Start.InProcess();
		var analytics = new GameObject("CGoogleAnalytics").AddComponent<CGoogleAnalytics>();
		var go = new GameObject("Share");
		go.SetActive(false);
		var sharer = go.AddComponent<SocialSharerManager>();
		foreach (var network in new[] { "twitter", "line", "facebook" }) {
			var button = Child(go, network);
			button.AddComponent<Button>();
			// Each network's button is a child with a Button, stored in the sharer's field of the
			// same name.
			Start.SetField(sharer, network, button);
		}
		// Becomes the analytics category, as in the "book / twitter" lines below.
		Start.SetField(sharer, "point", "book");
		try {
			go.SetActive(true);
			var calls = new List<string>();
			sharer.twitterDone = () => calls.Add("twitter done");
			sharer.twitterCancel = () => calls.Add("twitter cancel");
			sharer.lineDone = () => calls.Add("line done");
			sharer.lineCancel = () => calls.Add("line cancel");
			sharer.facebookDone = () => calls.Add("facebook done");
			sharer.facebookCancel = () => calls.Add("facebook cancel");
			sharer.SendTwitter("Hi", "http://example.com", "/tmp/a.png");
			Pump(() => calls.Count == 1);
			sharer.SendLine("Yo");
			// Cancelling through the shared SocialSharer instance while LINE is sharing sends its
			// cancel; the expected list shows each callback reached only the network that shared.
			SocialSharer.Instance.cancel();
			Pump(() => calls.Count == 3);
			sharer.SendFacebook("Hey", null, "/tmp/b.png");
			Pump(() => calls.Count == 4);
			Assert.Equal(new[] { "twitter done", "line cancel", "line done", "facebook done" }, calls);
			Assert.Contains("[Analytics] book / twitter / button / 0", log);
			Assert.Contains("[SocialSharer] share Twitter: Hi http://example.com [/tmp/a.png]", log);
			Assert.Contains("[Analytics] book / facebook / button / 0", log);
		} finally { Gone(go, analytics.gameObject); }
	}

	[Fact]
	public void ScreenCaptureWritesThePngAtTheGivenOrScreenSizeAndCallsBackOnTheMainThread() {
		Start.InProcess();
		var resources = new GameObject("ResourceManager").AddComponent<ResourceManager>();
		var camera = new GameObject("CaptureCamera");
		var capture = camera.AddComponent<ScreenCaptureManager>();
		var holder = new GameObject("CameraChanger");
		try {
			var path = Path.Combine(Application.temporaryCachePath, "shot.png");
			int mainThread = Environment.CurrentManagedThreadId, calledOn = -1;
			// Asks for a 64x32 capture; the callback records the thread it ran on, which must be
			// the thread pumping frames.
			capture.Take(path, 64, 32, () => calledOn = Environment.CurrentManagedThreadId);
			Pump(() => calledOn != -1);
			Assert.Equal(mainThread, calledOn);
			Assert.Equal((64, 32), PngSize(path));
			// After the capture the camera is left disabled.
			Assert.False(camera.GetComponent<Camera>().enabled);
			// The render texture is let go once read.
			Assert.Null(camera.GetComponent<Camera>().targetTexture);
			Assert.Null(RenderTexture.active);

			// CameraChanger is added to an inactive holder so that captureCamera is set before the
			// component starts.
			holder.SetActive(false);
			var changer = holder.AddComponent<CameraChanger>();
			Start.SetField(changer, "captureCamera", camera.transform);
			holder.SetActive(true);
			bool done = false;
			changer.CaptureBase(() => done = true);
			Pump(() => done);
			// With no size given, CaptureBase writes base_capture.png in the temporary cache at
			// the screen's size, and ResourceManager reports that path.
			Assert.Equal(Path.Combine(Application.temporaryCachePath, "base_capture.png"), resources.GetBaseCapturePath());
			Assert.Equal((Screen.width, Screen.height), PngSize(resources.GetBaseCapturePath()));
		} finally { Gone(holder, camera, resources.gameObject); }
	}
}

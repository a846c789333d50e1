/*
 * Checks the sub menu, collection book, store, etc menu and review prompt by scripting whole game
 * runs and matching the printed screens and logs. It then checks the sub menu's sliding and the
 * review counter directly on the game's components in this process. Scripted tests start either
 * from a fresh save through FirstLaunch or from a save already past the help (Returning). Some of
 * them adjust the save or the prefs before a run. The in-process tests build minimal object trees
 * with Go, set private fields through Start.SetField, and clean up in finally blocks, including
 * the PlayerPrefs keys the review counter uses.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using jp.co.Fentatro.CQGrowApp;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The sub menu, the collection book, the store, the etc menu and the review prompt.
public class MenuTests {
	/// <summary>
	/// Steps from the title through the opening, the help, the evolution info and the story pages
	/// into the game screen.
	/// </summary>
	const string FirstLaunch = "wait 3\nclick TouchScreen\nwait 1\npress Opening\nwait 5\nclick CloseButton\nwait 1\nclick CloseButton\nwait 1\n"
		+ "click NextButton\nclick NextButton\nclick NextButton\nwait 1\n";

	/// A saved game past its first boot (help closed), started again by each Run.
	static string Returning() { return Start.NewDataAfter("wait 1\nclick CloseButton\nwait 0.3"); }

	/// <summary>
	/// Reads the whole prefs map, replaces one key and writes it all back, so the other keys keep
	/// their values.
	/// </summary>
	static void SetPref(string data, string key, string value) {
		var prefs = SaveData.Prefs(data);
		prefs[key] = value;
		SaveData.WritePrefs(data, prefs);
	}

	[Fact]
	public void SubMenuTogglesShowsTheGameAdAndClosesWhenTheScreenSwitchesOrLocks() {
		var output = Start.Run(Start.NewData(), FirstLaunch + "show\nclick SubMenuButton\nwait 0.5\nshow\n"
			+ "click GameButton\nclick SubMenuButton\nwait 0.5\nshow\n"
			+ "click SubMenuButton\nwait 0.5\nclick GoingOutButton\nwait 1\nclick BackButton\nwait 1\nshow\n"
			+ "click SubMenuButton\nwait 0.5\nclick DebugButton\nwait 0.3\nclick DebugLevelUpButton\nwait 0.3\nshow");
		// Closed, the menu shows the up arrow; open, it shows the down arrow.
		Assert.Matches(@"Text ""Menu""\s+UpArrow\s+SubMenuPanel", Start.Screen(output, 0));
		var open = Start.Screen(output, 1);
		Assert.Matches(@"Text ""Menu""\s+DownArrow\s+SubMenuPanel", open);
		foreach (var label in new[] { "Book", "Store", "Games", "Etc" }) Assert.Contains("Text \"" + label + "\"", open);
		// The Games button counts the trigger interstitial (max 1) and shows it.
		var game = Start.After(output, "click GameButton");
		Assert.Contains("InterStitial key[TriggerInst] maxCount:1   :  count:1", game);
		Assert.Contains("[AndC] show TriggerInst", game);
		Assert.Contains("UpArrow", Start.Screen(output, 2));
		// Going out and back, and a level-up's lock, close the open menu.
		Assert.Matches(@"MainUI[\s\S]*Text ""Menu""\s+UpArrow", Start.Screen(output, 3));
		// The debug level-up locks the sub menu button and closes the open menu.
		Assert.Matches(@"SubMenuButton \[button, not interactable\]\s+Text ""Menu""\s+UpArrow", Start.Screen(output, 4));
	}

	[Fact]
	public void CollectionBookPagesFollowTheItemStatesAndShare() {
		// Level 4 on Route2 with Route1 cleared once decides which book entries are complete,
		// current or locked.
		var data = Returning();
		SaveData.Change(data, play => {
			play.level = 4;
			play.storyRoute = StoryRouteManager.Route.Route2;
			play.clearedRoute = new List<StoryRouteManager.Route> { StoryRouteManager.Route.Route1 };
			play.clearCount = 1;
		});
		// The game scene loaded a second time builds the book's monsters again.
		var output = Start.InGame(data, "wait 0.5\nscene InGame\nwait 0.5\nclick SubMenuButton\nwait 0.5\nclick CollectionBookButton\nwait 1\nshow\n"
			+ "click TwitterButton\nclick LineButton\nwait 1\nclick NextButton\nwait 0.5\nshow");
		Assert.DoesNotContain("Exception", output);
		var book = Start.Screen(output, 0);
		// The ten entries come in book order. Six carry names, so every page reads 60% complete.
		var names = Regex.Matches(book, "CollectionName \"([^\"]*)\"");
		Assert.Equal(new[] { "Main monster Lv1", "Main monster Lv2", "Main monster Lv3", "Main monster Lv4", "Route1 monster Lv4",
			"Route2 monster Lv4 (not yet)", "???", "Route1 monster Lv5", "???", "???" }, names.Select(m => m.Groups[1].Value));
		Assert.Equal(10, Regex.Matches(book, "CompleteRate \"Completion 60%\"").Count);
		// Complete: after-story, no lock or mark; current: before-story and the mark; otherwise locked; sharing on the first two.
		Assert.Matches(@"LockIcon \[hidden\]\s+Next \[hidden\]\s+CollectionName ""Main monster Lv1""\s+Story ""It grew up on the Main route.""\s+Share\s+TwitterButton \[button\]", book);
		Assert.Matches(@"LockIcon \[hidden\]\s+Next\s+CollectionName ""Route2 monster Lv4 \(not yet\)""\s+Story ""Level 4 on the Route2 route.\\nIt wants to grow.""\s+Share\s+TwitterButton \[button\]", book);
		Assert.Matches(@"LockIcon\s+Next \[hidden\]\s+CollectionName ""\?\?\?""\s+Story ""Not met yet.""\s+Share\s+TwitterButton \[button, not interactable\]", book);
		// The first page has no previous page and lights the first marker. After Next, Prev
		// becomes usable and the second marker lights.
		Assert.Contains("PrevButton [button, not interactable]", book);
		Assert.Matches(@"Markers\s+Marker\(Clone\)\s+On\s+Off \[hidden\]", book);
		var next = Start.Screen(output, 1);
		Assert.Contains("PrevButton [button]", next);
		Assert.Matches(@"Markers\s+Marker\(Clone\)\s+On \[hidden\]\s+Off\s+Marker\(Clone\)\s+On\s+Off \[hidden\]", next);
		// Sharing writes its images into the save folder's cache: Twitter gets sns_item_10, Line
		// gets complete_collection_item_10, and collection_item_10 is also left on disk.
		var cache = Path.Combine(data, "cache");
		Assert.Contains("[SocialSharer] share Twitter: My collection book [" + Path.Combine(cache, "sns_item_10.png") + "]", output);
		Assert.Contains("[SocialSharer] share Line: My collection book [" + Path.Combine(cache, "complete_collection_item_10.png") + "]", output);
		Assert.True(File.Exists(Path.Combine(cache, "collection_item_10.png")));
	}

	[Fact]
	public void StoreShowsBalanceAndPacksBuysUnpaidClosesAndUsesACoinForTheBonusStage() {
		var output = Start.InGame(Returning(), "wait 0.5\nclick SubMenuButton\nwait 0.5\nclick StoreButton\nwait 0.5\nclick UseButton\nclick BuyButton2\nshow\n"
			+ "click DebugButton\nwait 0.3\nclick DebugAddItemButton\nclick DebugCloseButton\nwait 0.3\nshow\nclick CloseButton\nwait 0.5\n"
			+ "click StoreButton\nwait 0.5\nclick UseButton\nwait 5\nshow");
		var store = Start.Screen(output, 0);
		Assert.Contains("Description \"Use a bonus item to start the bonus stage.\"", store);
		// The store opens with no coins, so the first Use must do nothing.
		Assert.Contains("MyCoin \"You have 0\"", store);
		Assert.Matches(@"ItemDescription ""ボーナスステージが5回発生します""\s+ItemPrice ""5 items for 480""\s+BuyButton2 \[button\]\s+Text ""Buy""", store);
		Assert.Contains("ItemPrice \"1 items for 120\"", store);
		// Use with nothing held does nothing; a market purchase comes back unpaid.
		Assert.DoesNotContain("shop / use", Start.After(output, "click UseButton").Split("\n> ")[0]);
		// The purchase comes back unpaid, so the balance of 1 comes from the debug add alone.
		Assert.Contains("[Soomla] market purchase net.hello.voxel.chi.pid02 (buy_of_coin_480, price 480): unpaid", output);
		Assert.Contains("MyCoin \"You have 1\"", Start.Screen(output, 1));
		// Close waits for its tween.
		var closing = Start.After(output, "click CloseButton").Split("> wait");
		Assert.DoesNotContain("close popup", closing[0]);
		Assert.Contains("*** close popup name:StorePanel(Clone)", closing[1]);
		var use = Start.After(output, "click UseButton", 1);
		Assert.Contains("[Sound] play Bonus", use);
		// The coin is taken only after the start panel has closed.
		Assert.Matches(@"close popup name:BonusStartPanel\(Clone\)\s+\[Soomla\] balance currency_coins = 0", use);
		Assert.Contains("camera: BonusCamera", Start.Screen(output, 2));
	}

	[Fact]
	public void EtcMenuOpensRecommendedAppsHelpReviewTermsAndLicence() {
		var output = Start.InGame(Returning(), "wait 0.5\nclick SubMenuButton\nwait 0.5\nclick EtcButton\nwait 0.5\nshow\n"
			+ "click RecommendAppsButton\nwait 0.3\nclick CloseButton\nclick HelpButton\nwait 0.5\nshow\nclick CloseButton\nclick ReviewButton\n"
			+ "click TermsOfService\nwait 0.3\nshow\nclick CloseButton\nclick LicenseButton\nwait 0.3\nshow\nclick CloseButton\nclick EtcMenuCloseButton\nwait 0.3\nshow");
		Assert.Matches(@"RecommendAppsButton \[button\]\s+Text ""Recommended apps""\s+HelpButton \[button\]\s+Text ""Help""\s+ReviewButton \[button\]\s+Text ""Review""\s+"
			+ @"TermsOfService \[button\]\s+Text ""Terms""\s+LicenseButton \[button\]", Start.Screen(output, 0));
		var web = Start.After(output, "click RecommendAppsButton");
		// Recommended apps load in a web view with top and bottom margins of 100 before it is
		// shown.
		Assert.Matches(@"\[WebView\] load http://localhost/recommend\s+\[WebView\] margins 0 100 0 100\s+\[WebView\] show http://localhost/recommend", web);
		Assert.Contains("[WebView] close http://localhost/recommend", Start.After(output, "click CloseButton"));
		Assert.Contains("HelpItem(Clone) <help1>", Start.Screen(output, 1));
		Assert.Contains("[Application] OpenURL market://details?id=example.growapp", Start.After(output, "click ReviewButton"));
		Assert.Matches(@"Title ""Terms of service""\s+Contents ""Terms of service of this app.""", Start.Screen(output, 2));
		Assert.Matches(@"Title ""Licence""\s+Contents ""Open source licences of this app.""", Start.Screen(output, 3));
		// The etc menu's own close button removes the menu.
		Assert.DoesNotContain("EtcMenus", Start.Screen(output, 4));
	}

	[Fact]
	public void ReviewPromptOpensEveryThirdReturnAndDoneGivesTheRewardOnFocus() {
		var data = Returning();
		// Two returning visits show no dialog and leave the counter at i2.
		Assert.DoesNotContain("Enjoying the game?", Start.InGame(data, "wait 0.3\nshow") + Start.InGame(data, "wait 0.3\nshow"));
		Assert.Equal("i2", SaveData.Prefs(data)["key_access_count"]);
		// The third visit shows the dialog without counting the start ad. Later resets the counter
		// to i0 and sets no review-done key.
		var output = Start.InGame(data, "wait 0.3\nshow\nclick RemindButton\nwait 0.3\nshow");
		Assert.Matches(@"Title ""Enjoying the game\?""\s+Message ""Please rate this game.""\s+DoneButton \[button\]\s+Text ""Review now""\s+"
			+ @"RemindButton \[button\]\s+Text ""Later""\s+CancelButton \[button\]\s+Text ""No thanks""", Start.Screen(output, 0));
		Assert.DoesNotContain("key[ApplicationStartInst]", output);
		Assert.DoesNotContain("ReviewDialog", Start.Screen(output, 1));
		Assert.Equal("i0", SaveData.Prefs(data)["key_access_count"]);
		Assert.False(SaveData.Prefs(data).ContainsKey("key_review_done"));

		// Setting the counter back to i2 makes the next run open the dialog again.
		SetPref(data, "key_access_count", "i2");
		output = Start.InGame(data, "wait 0.3\nclick DoneButton\nwait 0.3\nshow\nfocus\nwait 0.3\nshow\nclick DebugButton\nwait 0.3\nclick DebugAddItemButton\nshow");
		Assert.Contains("[Application] OpenURL market://details?id=example.growapp", Start.After(output, "click DoneButton"));
		// Done opens the store page, but the reward message and coin come only after the app
		// regains focus. The debug add then makes 2 coins.
		Assert.DoesNotContain("Thanks for your review", Start.Screen(output, 0));
		Assert.Matches(@"Infomation ""Thanks for your review! Here is a bonus item.""\s+MyCoin ""You have 1""", Start.Screen(output, 1));
		Assert.Contains("MyCoin \"You have 2\"", Start.Screen(output, 2));
		Assert.Equal("i1", SaveData.Prefs(data)["key_review_done"]);
	}

	// ---- The rules the menus rest on, through the game's own classes (in this process).

	static GameObject Go(string name, GameObject parent, bool ui = false) {
		// UI objects get their RectTransform before parenting. SetParent with false keeps their
		// local values.
		var go = new GameObject(name);
		if (ui) go.AddComponent<RectTransform>();
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// Each frame advances 0.05 s.
	/// </summary>
	static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(0.05f); }

	[Fact]
	public void SubMenuSlidesByItsHeightIgnoresTapsWhileMovingAndDropsTheGameButtonWithoutAds() {
		// The root stays inactive until every field is set, so activating it lets the menu start
		// with all of them in place.
		var masters = Go("Masters", null);
		masters.AddComponent<MasterDataManager>();
		var checker = masters.AddComponent<AdsPublishChecker>();
		var root = Go("SubMenuButton", null, true);
		root.SetActive(false);
		var items = Go("SubMenuItems", root, true);
		items.GetComponent<RectTransform>().sizeDelta = new Vector2(220, 400);
		var menu = root.AddComponent<SubMenuManager>();
		foreach (var field in new[] { "collectionBookButton", "storeButton", "gameButton", "etcButton" }) {
			var button = Go(field, items, true);
			button.AddComponent<Button>();
			Go("Text", button, true).AddComponent<Text>();
			Start.SetField(menu, field, button);
		}
		Start.SetField(menu, "items", items);
		Start.SetField(menu, "upArrow", Go("UpArrow", root));
		Start.SetField(menu, "downArrow", Go("DownArrow", root));
		Start.SetField(menu, "subMenuButtonTitle", Go("Text", root, true).AddComponent<Text>());
		try {
			root.SetActive(true);
			Frames(1);
			// Closed, the items sit one full height (400) below. The third item is labelled Games.
			Assert.Equal(-400f, items.transform.localPosition.y);
			Assert.Equal("Games", items.transform.GetChild(2).GetComponentInChildren<Text>().text);

			// With publishing off, Open hides Games and shrinks the items to three of 100. Six
			// frames (0.3 s) finish the slide.
			checker.isEnablePublish = false;
			menu.Open();
			menu.Open();
			Frames(6);
			// Three items of 100 slide up from -300 to 0; the second tap changed nothing.
			Assert.False(items.transform.GetChild(2).gameObject.activeSelf);
			Assert.Equal(300f, items.GetComponent<RectTransform>().sizeDelta.y);
			Assert.Equal(0f, items.transform.localPosition.y, 3);
			Assert.True(root.transform.Find("DownArrow").gameObject.activeSelf);
			Assert.False(root.transform.Find("UpArrow").gameObject.activeSelf);
			menu.Close();
			menu.Close();
			Frames(6);
			Assert.Equal(-300f, items.transform.localPosition.y, 3);
			Assert.True(root.transform.Find("UpArrow").gameObject.activeSelf);

			checker.isEnablePublish = true;
			// Open(false) shows Games again and places the items at once, without any frame
			// passing.
			menu.Open(false);
			Assert.True(items.transform.GetChild(2).gameObject.activeSelf);
			Assert.Equal(400f, items.GetComponent<RectTransform>().sizeDelta.y);
			Assert.Equal(0f, items.transform.localPosition.y, 3);
		} finally {
			UnityEngine.Object.DestroyImmediate(root);
			UnityEngine.Object.DestroyImmediate(masters);
		}
	}

	[Fact]
	public void ReviewCountsOnlyWhilePublishingAndACancelStopsItForGood() {
		var go = Go("Review", null);
		go.AddComponent<MasterDataManager>();
		var checker = go.AddComponent<ReviewPublishChecker>();
		// The review keys are removed first so the counter starts empty.
		PlayerPrefs.DeleteKey("key_access_count");
		PlayerPrefs.DeleteKey("key_review_done");
		var review = go.AddComponent<ReviewManager>();
		try {
			Frames(1);
			checker.isEnablePublish = false;
			// While not publishing, a check neither counts nor creates the key.
			Assert.False(review.ReviewCheck());
			Assert.False(PlayerPrefs.HasKey("key_access_count"));
			checker.isEnablePublish = true;
			// Each check while publishing counts one visit, reaching 2 without opening. A cancel
			// stores CANCEL under the review-done key.
			Assert.False(review.ReviewCheck());
			Assert.False(review.ReviewCheck());
			Assert.Equal(2, PlayerPrefs.GetInt("key_access_count"));
			review.ReviewCancel();
			Assert.Equal((int)ReviewManager.ReviewStatus.CANCEL, PlayerPrefs.GetInt("key_review_done"));
			// The third visit would have opened the dialog; after a cancel nothing counts, in this run or the next.
			Assert.False(review.ReviewCheck());
			// A new ReviewManager reads the stored cancel, so it counts nothing either.
			UnityEngine.Object.DestroyImmediate(review);
			review = go.AddComponent<ReviewManager>();
			Frames(1);
			Assert.False(review.ReviewCheck());
			Assert.Equal(2, PlayerPrefs.GetInt("key_access_count"));
		} finally {
			UnityEngine.Object.DestroyImmediate(go);
			// The keys are removed again so no later test inherits the counter or the cancel.
			PlayerPrefs.DeleteKey("key_access_count");
			PlayerPrefs.DeleteKey("key_review_done");
		}
	}
}

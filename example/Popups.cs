// The popup prefabs: what the Unity editor's prefab assets hold (layout, texts, inspector fields and button wiring).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp;

public static class Popups {
	static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

	/// The prefab made once per process.
	static GameObject Once(string key, Func<GameObject> make) {
		GameObject go;
		if (!cache.TryGetValue(key, out go)) cache[key] = go = make();
		return go;
	}

	static GameObject Root(string name, float w, float h) {
		var go = EngineHost.CreatePrefab(name);
		go.AddComponent<RectTransform>();
		Place(go, 0, 0, w, h);
		go.AddComponent<Image>();
		return go;
	}

	static T Place<T>(T c, float x, float y, float w, float h) where T : class {
		var rt = ((c as GameObject) ?? (c as Component).gameObject).GetComponent<RectTransform>();
		rt.anchoredPosition = new Vector2(x, y);
		rt.sizeDelta = new Vector2(w, h);
		return c;
	}

	static Text Txt(string name, GameObject parent, float x, float y, float w, float h, string text = "") {
		return Place(Build.Text(name, parent.transform, text), x, y, w, h);
	}

	static Button Btn(string name, GameObject parent, string label, UnityEngine.Object target, string method, float x, float y, float w = 240, float h = 90) {
		return Place(Build.Button(name, parent.transform, label, target, method), x, y, w, h);
	}

	static Text Label(Button b) { return b.GetComponentInChildren<Text>(); }

	static void Trigger(GameObject go, EventTriggerType type, UnityEngine.Object target, string method) {
		var trigger = go.GetComponent<EventTrigger>();
		if (trigger == null) trigger = go.AddComponent<EventTrigger>();
		var entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback.AddPersistentListener(target, method);
		trigger.triggers.Add(entry);
	}

	/// A scale-to-zero close animation whose end calls target.method.
	static TweenScale CloseTween(GameObject go, UnityEngine.Object target, string method) {
		var tween = go.AddComponent<TweenScale>();
		tween.duration = 0.2f;
		tween.from = Vector3.one;
		tween.to = Vector3.zero;
		tween.OnFinished.AddPersistentListener(target, method);
		return tween;
	}

	static void SetEnum(object obj, string field, int value) {
		var f = obj.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
		obj.Set(field, Enum.ToObject(f.FieldType, value));
	}

	/// Twitter/LINE/Facebook buttons under a SocialSharerManager; each click calls target.method.
	static SocialSharerManager Share(GameObject parent, string point, float y, UnityEngine.Object target, string twitter, string line, string facebook) {
		var go = Place(Build.UI("Share", parent.transform), 0, y, 640, 100);
		var sharer = go.AddComponent<SocialSharerManager>();
		if (target == null) target = sharer;
		sharer.Set("twitter", Btn("TwitterButton", go, "Twitter", target, twitter, -210, 0, 200).gameObject)
			.Set("line", Btn("LineButton", go, "LINE", target, line, 0, 0, 200).gameObject)
			.Set("facebook", Btn("FacebookButton", go, "Facebook", target, facebook, 210, 0, 200).gameObject)
			.Set("point", point);
		return sharer;
	}

	/// A horizontally paged scroll view (SnapScrollRect + ScrollViewControl) with prev/next keys and page markers.
	static ScrollViewControl Pager(GameObject parent, float w, float h) {
		var view = Place(Build.UI("ScrollView", parent.transform), 0, 40, w, h);
		var snap = view.AddComponent<SnapScrollRect>();
		var viewport = Place(Build.UI("Viewport", view.transform, typeof(Image), typeof(Mask)), 0, 0, w, h);
		var content = Place(Build.UI("Content", viewport.transform, typeof(Row)), 0, 0, w, h);
		content.GetComponent<Row>().Set("step", w);
		var crt = content.GetComponent<RectTransform>();
		crt.anchorMin = crt.anchorMax = crt.pivot = new Vector2(0f, 0.5f);
		snap.content = content.GetComponent<RectTransform>();
		snap.viewport = viewport.GetComponent<RectTransform>();
		snap.horizontal = true;
		snap.vertical = false;
		var control = view.AddComponent<ScrollViewControl>().Set("contentHolder", content);

		var keys = Place(Build.UI("ScrollKeys", parent.transform), 0, -h / 2 - 20, w, 90);
		var scrollControl = keys.AddComponent<ScrollControl>();
		scrollControl.Set("scroll", snap)
			.Set("prevControl", Btn("PrevButton", keys, "<", scrollControl, "OnPrev", -w / 2 + 70, 0, 120).gameObject)
			.Set("nextControl", Btn("NextButton", keys, ">", scrollControl, "OnNext", w / 2 - 70, 0, 120).gameObject);

		var markers = Place(Build.UI("Markers", keys.transform, typeof(Row)), 0, 0, w - 300, 40);
		markers.GetComponent<Row>().Set("step", 40f);
		var markerManager = markers.AddComponent<ScrollPositionMarkerManager>().Set("scrollView", control).Set("marker", Marker());
		snap.OnUpdateSelect.AddPersistentListener(markerManager, "OnUpdateSelectItem");
		return control;
	}

	/// Stands in for the HorizontalLayoutGroup (+ ContentSizeFitter when pivoted at the left) a prefab row carries:
	/// children side by side, step apart; a left-pivoted row grows to fit them (a pager's pages).
	class Row : MonoBehaviour {
		[SerializeField] float step;
		int laid = -1;

		void LateUpdate() {
			int n = transform.childCount;
			if (n == laid) return;
			laid = n;
			var rt = GetComponent<RectTransform>();
			if (rt.pivot.x == 0f) rt.sizeDelta = new Vector2(n * step, rt.sizeDelta.y);
			for (int i = 0; i < n; i++)
				transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(step * (i + 0.5f - n / 2f), 0f);
		}
	}

	static GameObject Marker() {
		return Once("Marker", () => {
			var go = EngineHost.CreatePrefab("Marker");
			Place(go.AddComponent<RectTransform>(), 0, 0, 30, 30);
			go.AddComponent<ScrollPositionMarker>()
				.Set("onImage", Place(Build.Image("On", go.transform), 0, 0, 30, 30))
				.Set("offImage", Place(Build.Image("Off", go.transform), 0, 0, 30, 30));
			return go;
		});
	}

	/// Gives a page its CloseButton (a PopUpScrollViewManager shows it on the last page and closes on pointer up).
	static GameObject Page(GameObject go, PopUpScrollViewItem item) {
		item.closeButton = Btn("CloseButton", go, "Close", null, null, 0, -go.GetComponent<RectTransform>().sizeDelta.y / 2 + 60);
		return go;
	}

	/// Title's opening story: scrolls up (3x faster while pressed) and closes once passed.
	public static GameObject ScrollMessage() {
		return Once("ScrollMessage", () => ScrollText(Root("Opening", 750, 1334)));
	}

	static GameObject ScrollText(GameObject go) {
		var view = go.AddComponent<PopUpScrollMessageViewManager>();
		view.Set("scrollSpeed", 2f).Set("text", Txt("Text", go, 0, 0, 650, 1334));
		Trigger(go, EventTriggerType.PointerDown, view, "OnPointerDown");
		Trigger(go, EventTriggerType.PointerUp, view, "OnPointerUp");
		return go;
	}

	/// One page per help image, prev/next keys and markers; the last page's CloseButton closes.
	public static GameObject Help() {
		return Once("Help", () => {
			var page = Root("HelpItem", 640, 900);
			Page(page, page.AddComponent<PopUpScrollViewItem>());
			var go = Root("Help", 700, 1150);
			go.AddComponent<Help>().Set("scroll", Pager(go, 640, 900)).Set("helpItemPrefab", page);
			return go;
		});
	}

	/// Completion rate, the new monster's name and share buttons (a finished share starts the bonus).
	public static GameObject EvolutionInfomation() {
		return Once("EvolutionInfomation", () => {
			var go = Root("EvolutionInfomation", 680, 1000);
			var info = go.AddComponent<EvolutionInfomation>();
			Place(Build.UI("Chara", go.transform, typeof(RawImage)), 0, 130, 400, 400);
			info.Set("completeRate", Txt("CompleteRate", go, 0, 420, 600, 60))
				.Set("collectionName", Txt("CollectionName", go, 0, -110, 600, 60))
				.Set("infomation", Txt("Infomation", go, 0, -200, 600, 100))
				.Set("sharerManager", Share(go, "evolution", -310, info, "SendTwitterEvolution", "SendLineEvolution", "SendFacebookEvolution"));
			Btn("CloseButton", go, "Close", info, "Close", 0, -430);
			return go;
		});
	}

	/// The story of the next monster: "##" splits pages; NextButton turns them, on the last page it closes.
	public static GameObject StoryView() {
		return Once("StoryView", () => Story<StoryView>("StoryView", true));
	}

	/// The story at the branching level, shown before the route select.
	public static GameObject StoryRouteView() {
		return Once("StoryRouteView", () => Story<StoryRouteView>("StoryRouteView", false));
	}

	static GameObject Story<T>(string name, bool wireClose) where T : PopUpViewManager {
		var go = Root(name, 680, 1000);
		var view = go.AddComponent<T>();
		// StoryRouteView hooks its CloseButton itself; StoryView's is wired in the prefab.
		view.Set("contents", Txt("Contents", go, 0, 60, 600, 760))
			.Set("nextButton", Btn("NextButton", go, "Next", null, null, 0, -420))
			.Set("closeButton", Btn("CloseButton", go, "X", wireClose ? view : null, "Close", 290, 450, 80, 80));
		return go;
	}

	/// Route select: question1 with answers 1-2, then question2 with answers 3-4 (or one question with three
	/// answers); a stamp marks the answers whose routes are cleared.
	public static GameObject StoryRouteSelectPanel() {
		return Once("StoryRouteSelectPanel", () => {
			var go = Root("StoryRouteSelectPanel", 680, 1000);
			go.AddComponent<StoryRouteSelectPopUpViewManager>()
				.Set("twoButtonUI", Answers(go, "TwoButtonUI", 2)).Set("threeButtonUI", Answers(go, "ThreeButtonUI", 3));
			return go;
		});
	}

	static GameObject Answers(GameObject parent, string name, int count) {
		var ui = Place(Build.UI(name, parent.transform), 0, 0, 680, 1000);
		Txt("Question", ui, 0, 300, 600, 300);
		for (int i = 1; i <= count; i++) {
			var button = Btn("Answer" + i + "Button", ui, "", null, null, 0, 60 - i * 150, 560, 120);
			Place(Build.Image("ClearStamp", button.transform), 220, 0, 100, 100).gameObject.SetActive(false);
		}
		return ui;
	}

	/// The collection book: a page per level/route item (texture camera image, name, story, share buttons),
	/// prev/next keys and markers; BookCloseButton closes from any page, the last page's CloseButton too.
	public static GameObject CollectionBook() {
		return Once("CollectionBook", () => {
			var page = Root("CollectionBookPage", 640, 1000);
			var p = page.AddComponent<CollectionBookPage>();
			p.Set("completeRate", Txt("CompleteRate", page, 0, 460, 600, 50))
				.Set("chara", Place(Build.UI("Chara", page.transform, typeof(RawImage)), 0, 230, 380, 380).GetComponent<RawImage>())
				.Set("lockIcon", Place(Build.Image("LockIcon", page.transform), 0, 230, 120, 120))
				.Set("next", Place(Build.Image("Next", page.transform), 240, 230, 100, 60))
				.Set("collectionName", Txt("CollectionName", page, 0, 0, 600, 60))
				.Set("story", Txt("Story", page, 0, -180, 600, 280));
			Share(page, "collection_book", -360, p, "SendTwitterCollectionBook", "SendLineCollectionBook", "SendFacebookCollectionBook");
			Page(page, p);
			var go = Root("CollectionBook", 700, 1250);
			var book = go.AddComponent<CollectionBook>();
			book.Set("scroll", Pager(go, 640, 1000)).Set("pagePrefab", page);
			Btn("BookCloseButton", go, "X", book, "Close", 300, 575, 80, 80);
			return go;
		});
	}

	/// Shown after an ending before the game starts over.
	public static GameObject ClearInfomation() {
		return Once("ClearInfomation", () => {
			var go = Root("ClearInfomation", 680, 700);
			var info = go.AddComponent<ClearInfomation>();
			info.Set("infomation", Txt("Infomation", go, 0, 80, 600, 400));
			Btn("CloseButton", go, "Close", info, "Close", 0, -260);
			return go;
		});
	}

	/// The movie ad offer when the small EXP items run out on the island.
	public static GameObject SmallItemZeroMoviePanel() {
		return Once("SmallItemZeroMoviePanel", () => AdsPanel("AdsMovieSmallExpItem", 1));
	}

	/// The movie ad offer when the large EXP items run out.
	public static GameObject LargeItemZeroMoviePanel() {
		return Once("LargeItemZeroMoviePanel", () => AdsPanel("AdsMovieLargeExpItem", 0));
	}

	static GameObject AdsPanel(string name, int timing) {
		var go = Root(name, 680, 700);
		var panel = go.AddComponent<AdsPanelManager>();
		SetEnum(panel, "timing", timing);
		panel.Set("CloseTweener", CloseTween(go, panel, "TweenerFinished"))
			.Set("infomation", Txt("Infomation", go, 0, 170, 600, 250))
			.Set("caution", Txt("Caution", go, 0, -20, 600, 100));
		Btn("PlayButton", go, "Play", panel, "OnClickPlay", 0, -140);
		panel.Set("closeButtonText", Label(Btn("CancelButton", go, "", panel, "OnClickCancel", 0, -260)));
		return go;
	}

	/// The ending: the route's image, its scrolling text (then the all-clear one), closing itself after 8 s.
	public static GameObject EndingPanel() {
		return Once("EndingPanel", () => {
			var go = Root("Ending", 750, 1334);
			var ending = go.AddComponent<EndingPopUpViewManager>();
			ending.Set("image", Place(Build.Image("EndingImage", go.transform), 0, 0, 750, 1334))
				.Set("maskImage", Place(Build.Image("Mask", go.transform), 0, 0, 750, 1334))
				.Set("clearScrollMessage", EndingText(go, "ClearScrollMessage"))
				.Set("allClearScrollMessage", EndingText(go, "AllClearScrollMessage"));
			return go;
		});
	}

	static PopUpScrollMessageViewManager EndingText(GameObject parent, string name) {
		var go = Place(Build.UI(name, parent.transform, typeof(Image)), 0, 0, 750, 1334);
		var view = ScrollText(go).GetComponent<PopUpScrollMessageViewManager>();
		view.isPlayCloseSFX = false;
		return view;
	}

	/// The store: balance, UseButton (spend one to start a bonus stage), a row per pack with its Buy button, Close.
	public static GameObject StorePanel() {
		return Once("StorePanel", () => {
			var go = Root("StorePanel", 680, 1100);
			var store = go.AddComponent<StorePanelManager>();
			store.Set("CloseTweener", CloseTween(go, store, "TweenerFinished"))
				.Set("Description", Txt("Description", go, 0, 420, 600, 160))
				.Set("MyCoin", Txt("MyCoin", go, -120, 280, 360, 60))
				.Set("UseButton", Btn("UseButton", go, "", store, "OnClickItemUse", 200, 280, 200));
			string[] ids = { SoomlaAssets.BUY_OF_COIN_120_ITEM_ID, SoomlaAssets.BUY_OF_COIN_480_ITEM_ID, SoomlaAssets.BUY_OF_COIN_2400_ITEM_ID };
			string[] names = { "coin120", "coin480", "coin2400" };
			for (int i = 0; i < ids.Length; i++) {
				var row = Place(Build.UI("Item" + (i + 1), go.transform), 0, 120 - i * 170, 640, 150);
				var data = row.AddComponent<ItemData>();
				data.Set("ItemDescription", Txt("ItemDescription", row, -110, 30, 400, 70))
					.Set("ItemPrice", Txt("ItemPrice", row, -110, -35, 400, 60))
					.Set("BuyButton", Btn("BuyButton" + (i + 1), row, "", data, "OnClickBuy", 210, 0, 200))
					.Set("ItemNo", i + 1).Set("ItemName", names[i]).Set("ItemId", ids[i]);
			}
			Btn("CloseButton", go, "Close", store, "OnClickClose", 0, -460);
			return go;
		});
	}

	/// The "etc" menu: recommended apps (web view), help, review, terms of service, licence; EtcMenuCloseButton (unique:
	/// the panels it opens over itself have their own CloseButton).
	public static GameObject EtcMenu() {
		return Once("EtcMenu", () => {
			var go = Root("EtcMenu", 680, 1000);
			var menu = go.AddComponent<EtcMenu>();
			var list = Place(Build.UI("EtcMenus", go.transform), 0, 60, 600, 800);
			menu.Set("recommendAppsWebViewPanel", RecommendAppsWebViewPanel().GetComponent<WebviewPanelManager>())
				.Set("help", Help()).Set("termOfService", TermOfService()).Set("license", License())
				.Set("recommendAppButtonLabel", Label(Btn("RecommendAppsButton", list, "", menu, "OpenRecommendApps", 0, 300, 520, 110)))
				.Set("helpButtonLabel", Label(Btn("HelpButton", list, "", menu, "OpenHelp", 0, 150, 520, 110)))
				.Set("reviewButtonLabel", Label(Btn("ReviewButton", list, "", menu, "OpenReview", 0, 0, 520, 110)))
				.Set("termOfServiceButtonLabel", Label(Btn("TermsOfService", list, "", menu, "OpenTermOfService", 0, -150, 520, 110)))
				.Set("licenseButton", Btn("LicenseButton", list, "License", menu, "OpenLicense", 0, -300, 520, 110).gameObject);
			Btn("EtcMenuCloseButton", go, "Close", menu, "Close", 0, -420);
			return go;
		});
	}

	/// A web page between a header (with CloseButton) and a footer; the url is set by the one who opens it.
	public static GameObject RecommendAppsWebViewPanel() {
		return Once("WebviewPanel", () => {
			var go = Root("WebviewPanel", 750, 1334);
			go.AddComponent<WebViewObject>();
			var panel = go.AddComponent<WebviewPanelManager>();
			var header = Place(Build.UI("Header", go.transform, typeof(Image)), 0, 617, 750, 100);
			Btn("CloseButton", header, "X", panel, "OnCloseClick", 315, 0, 100, 80);
			panel.Set("header", header).Set("footer", Place(Build.UI("Footer", go.transform, typeof(Image)), 0, -617, 750, 100));
			return go;
		});
	}

	public static GameObject License() {
		return Once("License", () => Document<License>("License"));
	}

	public static GameObject TermOfService() {
		return Once("TermOfService", () => Document<TermOfService>("TermOfService"));
	}

	static GameObject Document<T>(string name) where T : PopUpViewManager {
		var go = Root(name, 700, 1200);
		var doc = go.AddComponent<T>();
		doc.Set("title", Txt("Title", go, 0, 540, 600, 80)).Set("contents", Txt("Contents", go, 0, 20, 640, 920));
		Btn("CloseButton", go, "Close", doc, "Close", 0, -530);
		return go;
	}

	/// The review request: DoneButton (opens the store page), RemindButton (later), CancelButton (never).
	public static GameObject ReviewDialog() {
		return Once("ReviewDialog", () => {
			var go = Root("ReviewDialog", 680, 800);
			var dialog = go.AddComponent<ReviewDialogManager>();
			dialog.Set("Title", Txt("Title", go, 0, 330, 600, 80)).Set("Message", Txt("Message", go, 0, 140, 600, 260))
				.Set("Done", Label(Btn("DoneButton", go, "", dialog, "OnClickDone", 0, -80, 500)))
				.Set("Remind", Label(Btn("RemindButton", go, "", dialog, "OnClickRemind", 0, -190, 500)))
				.Set("Cancel", Label(Btn("CancelButton", go, "", dialog, "OnClickCancel", 0, -300, 500)));
			return go;
		});
	}

	/// After a review: gives one bonus-stage item and shows the balance.
	public static GameObject GiveBonusItemInfo() {
		return Once("GiveBonusItemInfo", () => {
			var go = Root("GiveBonusItemInfo", 680, 600);
			var info = go.AddComponent<GiveBonusItemInfo>();
			SetEnum(info, "messageType", 1);
			info.Set("infomation", Txt("Infomation", go, 0, 120, 600, 220)).Set("MyCoin", Txt("MyCoin", go, 0, -40, 600, 60))
				.Set("oneItemPackItemId", SoomlaAssets.BUY_OF_COIN_120_ITEM_ID);
			Btn("CloseButton", go, "Close", info, "Close", 0, -210);
			return go;
		});
	}

	/// The bonus banner's share panel: Twitter, LINE, Facebook; a finished share closes it and starts the bonus.
	public static GameObject SharerPanel() {
		return Once("SharerPanel", () => {
			var go = Root("SharePanel", 680, 800);
			var panel = go.AddComponent<SharerPanelManager>();
			panel.Set("CloseTweener", CloseTween(go, panel, "TweenerFinished"))
				.Set("shareBonusComment", Txt("ShareBonusComment", go, 0, 250, 600, 200))
				.Set("shareInfomation", Txt("ShareInfomation", go, 0, 50, 600, 160));
			Share(go, "bonusstage", -120, null, "SendTwitterShareBanner", "SendLineShareBanner", "SendFacebookShareBanner");
			Btn("CloseButton", go, "Close", panel, "OnClickClose", 0, -300);
			return go;
		});
	}

	/// The bonus banner: a countdown; clicking it opens the share panel; it shrinks away when time is up.
	public static GameObject BonusBanner() {
		return Once("BonusBanner", () => {
			var go = Root("BonusBanner", 640, 140);
			Place(go, 0, 430, 640, 140);
			var banner = go.AddComponent<SharerManager>();
			go.AddComponent<Button>().onClick.AddPersistentListener(banner, "OnClickBanner");
			banner.Set("text", Txt("Text", go, 0, 0, 600, 120)).Set("SharerPanel", SharerPanel())
				.Set("finishTweener", CloseTween(go, banner, "Close"));
			return go;
		});
	}

	/// Drops in at the start of a bonus stage, then leaves.
	public static GameObject BonusStartPanel() {
		return Once("BonusStartPanel", () => Banner<BonusStartPanelController>("BonusStartPanel", "BONUS STAGE START!"));
	}

	/// Pops in at the end of a bonus stage, then closes itself.
	public static GameObject BonusEndPanel() {
		return Once("BonusEndPanel", () => Banner<BonusEndPanelController>("BonusEndPanel", "BONUS STAGE END"));
	}

	static GameObject Banner<T>(string name, string text) where T : PopUpViewManager {
		var go = Root(name, 640, 260);
		go.AddComponent<T>();
		Txt("Text", go, 0, 0, 600, 200, text);
		return go;
	}

	/// The bonus stage's countdown (its Text shows the seconds left).
	public static GameObject BonusTime() {
		return Once("BonusTime", () => {
			var go = Root("BonusTime", 300, 100);
			Place(go, 0, 560, 300, 100);
			go.AddComponent<BonusTimer>();
			Txt("Time", go, 0, 0, 280, 90);
			return go;
		});
	}

	/// The "LEVEL UP" caption shown during the evolution.
	public static GameObject LevelUpText() {
		return Once("LevelUpText", () => {
			var go = EngineHost.CreatePrefab("LevelUpText");
			go.AddComponent<RectTransform>();
			Place(go, 0, 350, 600, 120);
			go.AddComponent<Text>().text = "LEVEL UP!";
			return go;
		});
	}
}

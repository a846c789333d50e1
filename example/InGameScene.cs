// The InGame scene as the editor lays it out: managers, cameras and stages, the UI canvas, ads and the debug menu.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Astro.Ads;
using jp.co.Fentatro.CQGrowApp;
using jp.co.Fentatro.CQGrowApp.Common;

public static class InGameScene {
	// Camera layers (SetLayer gives spawned models the layer of the camera meant to show them).
	const int BaseLayer = 8, IslandLayer = 9, BonusLayer = 10, CaptureLayer = 11, IgnoreRaycast = 2;
	// The stages lie far apart so that no camera or spawn ray reaches another stage.
	static readonly Vector3 Island = new Vector3(1000, 0, 0), Bonus = new Vector3(-1000, 0, 0),
		Book = new Vector3(0, 0, -1000), CaptureSpot = new Vector3(0, 0, 1000);

	public static void Register() {
		Models.Register();
		EngineHost.RegisterScene("InGame", BuildScene);
	}

	static void BuildScene() {
		// Start runs in creation order: the publish checkers and the review manager before the scene manager
		// (its boot reads them), the scene manager (which loads the save) before the item manager (offline
		// production), the gauge, the brazier, the displays and the book characters.
		Build.Go("MasterDataManager", null, typeof(MasterDataManager));
		Build.Go("PlayDataManager", null, typeof(PlayDataManager));
		Build.Go("AudioManager", null, typeof(AudioManager));
		Build.Go("CGoogleAnalytics", null, typeof(CGoogleAnalytics));
		Build.Go("ResourceManager", null, typeof(ResourceManager));
		Build.Go("EventSystem", null, typeof(EventSystem));
		Build.Go("CATSManager", null, typeof(CATSManager));
		Build.Go("PublishCheckers", null, typeof(ReviewPublishChecker), typeof(AdsPublishChecker));
		Build.Go("ReviewManager", null).AddComponent<ReviewManager>()
			.Set("ReviewDialog", Popups.ReviewDialog()).Set("GiveBonusItemInfo", Popups.GiveBonusItemInfo());
		Ads();

		var cameras = Cameras(out var capture);
		var managers = Build.Go("GameManagers", null, typeof(GameLevelManager), typeof(StoryRouteManager), typeof(CollectItemManager));
		managers.AddComponent<BonusManager>().Set("bonusBanner", Popups.BonusBanner());
		var bonusGame = managers.AddComponent<BonusGameManager>();
		var characterCapture = managers.AddComponent<CharacterCapture>();
		var scene = Build.Go("InGameSceneManager", null).AddComponent<InGameSceneManager>();
		scene.gameObject.layer = BaseLayer;
		managers.AddComponent<ExpItemManager>();

		// The main stage (home) around the origin; the level-up stage is the same place seen by the level-up camera.
		var main = Build.Go("MainStage", null);
		var stageHolder = Build.Go("StageHolder", main.transform);
		var characterHolder = Build.Go("CharacterHolder", main.transform);
		var characterPoints = Points("CharacterSpownPositions", main.transform, 2, 6f);
		var levelUpPoint = Build.Go("LevelUpCharacterSpownPosition", main.transform);
		levelUpPoint.transform.localPosition = new Vector3(0, 0, 3);
		Floor(main.transform);
		var sky = Build.Go("Background", main.transform, typeof(MeshRenderer), typeof(BackgroundScroll));
		sky.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture")) { name = "Background" };
		sky.transform.localPosition = new Vector3(0, 20, -60);
		var brazier = Build.Go("Brazier", main.transform).AddComponent<BrazierController>().Set("soulContainer", Effect("SoulContainer", true));

		// The island (going out): wild monsters spawn at the first grid point that a ray from above finds free.
		var island = Build.Go("Island", null);
		island.transform.position = Island;
		var enemyHolder = Build.Go("EnemyHolder", island.transform);
		var enemyPoints = Points("EnemySpownPositions", island.transform, 3, 4f);
		Floor(island.transform);

		var bonus = Build.Go("BonusStage", null);
		bonus.transform.position = Bonus;
		var bonusHolder = Build.Go("BonusCharacterHolder", bonus.transform);
		var bonusPoints = Points("BonusSpownPositions", bonus.transform, 3, 4f);
		Floor(bonus.transform);

		// The collection book's models in a row along -x, seen one at a time by the book page camera.
		var book = Build.Go("CollectionStage", null);
		book.transform.position = Book;
		var collectionField = Build.Go("CollectionField", book.transform);
		var bookCamera = Build.Go("BookPageCamera", book.transform, typeof(Camera));
		bookCamera.transform.localPosition = new Vector3(0, 4, 8);
		bookCamera.transform.rotation = Quaternion.Euler(25, 180, 0);
		bookCamera.GetComponent<Camera>().targetTexture = new RenderTexture(512, 512, 24);
		bookCamera.layer = BaseLayer;

		var captureHolder = Build.Go("CaptureCharacterHolder", null);
		captureHolder.transform.position = CaptureSpot;

		var spowner = Build.Go("TargetSpowner", null).AddComponent<TargetSpowner>();
		spowner.Set("enemySpownPositionHolder", enemyPoints).Set("characterSpownPositionHolder", characterPoints)
			.Set("bonusSpownPositionHolder", bonusPoints).Set("levelUpCharacterSpownPosition", levelUpPoint.transform)
			.Set("EnemyHolder", enemyHolder).Set("CharacterHolder", characterHolder).Set("CaptureCharacterHolder", captureHolder)
			.Set("BonusCharacterHolder", bonusHolder).Set("CollectionField", collectionField).Set("StageHolder", stageHolder)
			.Set("enemyIsMovable", true).Set("enemySpownableRange", 10f);
		var battery = Build.Go("Battery", null).AddComponent<Battery>();
		battery.Set("bullet", Bullet()).Set("thunderBolt", Effect("ThunderBolt", false));
		Build.Go("CollectionBookCharacter", null).AddComponent<CollectionBookCharacter>().Set("targetSpowner", spowner);

		cameras.Set("cameraBookPage", bookCamera.transform);
		characterCapture.Set("CaptureCamera", capture.GetComponent<Camera>()).Set("targetSpowner", spowner)
			.Set("clearSky", new Material(Shader.Find("Skybox/Procedural")) { name = "ClearSky" })
			.Set("darkSky", new Material(Shader.Find("Skybox/Procedural")) { name = "DarkSky" });
		bonusGame.Set("battery", battery).Set("targetSpowner", spowner)
			.Set("bonusStartPanel", View(Popups.BonusStartPanel())).Set("bonusEndPanel", View(Popups.BonusEndPanel()))
			.Set("bonusTime", Popups.BonusTime());

		var ui = UI(out var gauge);
		scene.Set("uiRoot", ui.GetComponent<Canvas>()).Set("battery", battery).Set("targetSpowner", spowner)
			.Set("evolutionInfomation", View(Popups.EvolutionInfomation())).Set("storyView", View(Popups.StoryView()))
			.Set("storyRouteView", View(Popups.StoryRouteView())).Set("storyRouteSelectPanel", View(Popups.StoryRouteSelectPanel()))
			.Set("collectionBook", View(Popups.CollectionBook())).Set("clearInfomation", View(Popups.ClearInfomation()))
			.Set("smallItemZeroMoviePanel", View(Popups.SmallItemZeroMoviePanel()))
			.Set("largeItemZeroMoviePanel", View(Popups.LargeItemZeroMoviePanel()))
			.Set("endingPanel", Popups.EndingPanel()).Set("help", Popups.Help())
			.Set("soul", Soul("Soul")).Set("soulRed", Soul("SoulRed")).Set("expGauge", gauge)
			.Set("levelupEffect", Effect("LevelUpEffect", false)).Set("brazier", brazier.gameObject)
			.Set("levelUpText", Popups.LevelUpText());
		DebugMenu();
	}

	static PopUpViewManager View(GameObject prefab) { return prefab.GetComponent<PopUpViewManager>(); }

	// CameraChanger with the stage cameras: home (orbits on drag and pinch), island and bonus (fixed, but
	// swipes still register), level-up, and the capture camera; all stage cameras are tagged MainCamera and
	// only one is active at a time.
	static CameraChanger Cameras(out GameObject capture) {
		var pivot = Build.Go("BaseCameraPivot", null);
		pivot.transform.position = new Vector3(0, 1, 0);
		pivot.transform.rotation = Quaternion.Euler(20, 180, 0);
		var home = StageCamera("BaseCamera", pivot.transform, BaseLayer, true);
		home.transform.localPosition = new Vector3(0, 0, -15);
		home.AddComponent<BaseCameraController>();
		var island = LookAt(StageCamera("OnigashimaCamera", null, IslandLayer, false), Island + new Vector3(0, 16, 18), Island);
		island.AddComponent<FixingCameraController>();
		var bonus = LookAt(StageCamera("BonusCamera", null, BonusLayer, false), Bonus + new Vector3(0, 16, 18), Bonus);
		bonus.AddComponent<FixingCameraController>();
		var levelUp = StageCamera("LvUpCamera", null, BaseLayer, false);
		levelUp.transform.position = new Vector3(0, 8, 150);
		levelUp.transform.rotation = Quaternion.Euler(15, 180, 0);
		capture = LookAt(Build.Go("CaptureCamera", null, typeof(Camera), typeof(Skybox), typeof(ScreenCaptureManager)),
			CaptureSpot + new Vector3(0, 3, 8), CaptureSpot + Vector3.up);
		capture.layer = CaptureLayer;
		return Build.Go("CameraChanger", null).AddComponent<CameraChanger>()
			.Set("cameraBase", home.transform).Set("cameraOnigashima", island.transform).Set("cameraBonus", bonus.transform)
			.Set("cameraLvUp", levelUp.transform).Set("captureCamera", capture.transform);
	}

	static GameObject StageCamera(string name, Transform parent, int layer, bool active) {
		var go = Build.Go(name, parent, typeof(Camera));
		go.tag = "MainCamera";
		go.layer = layer;
		go.SetActive(active);
		return go;
	}

	static GameObject LookAt(GameObject go, Vector3 position, Vector3 target) {
		go.transform.position = position;
		go.transform.rotation = Quaternion.LookRotation(target - position);
		return go;
	}

	// A holder whose children are an n x n grid of points spaced `step` apart around its centre.
	static GameObject Points(string name, Transform parent, int n, float step) {
		var holder = Build.Go(name, parent);
		int i = 0;
		for (int z = 0; z < n; z++)
			for (int x = 0; x < n; x++)
				Build.Go("Point" + i++, holder.transform).transform.localPosition = new Vector3((x - (n - 1) / 2f) * step, 0, (z - (n - 1) / 2f) * step);
		return holder;
	}

	// The ground: a box named "Floor" that bullets explode on; on the Ignore Raycast layer so taps and
	// spawn rays pass through it.
	static void Floor(Transform stage) {
		var floor = Build.Go("Floor", stage, typeof(MeshRenderer));
		floor.layer = IgnoreRaycast;
		var box = floor.AddComponent<BoxCollider>();
		box.center = new Vector3(0, -0.5f, 0);
		box.size = new Vector3(60, 1, 60);
		floor.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")) { name = "Floor" };
	}

	// Prefabs of the scene's own effects, made once per process.
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	static GameObject Effect(string name, bool scaler) {
		if (prefabs.TryGetValue(name, out var cached)) return cached;
		var root = EngineHost.CreatePrefab(name);
		Build.Go(name + "Particle", root.transform, typeof(ParticleSystem));
		if (scaler) root.AddComponent<ParticleScaler>();
		return prefabs[name] = root;
	}

	static GameObject Soul(string name) {
		if (prefabs.TryGetValue(name, out var cached)) return cached;
		var root = Effect(name, false);
		root.AddComponent<SoulController>();
		return root;
	}

	static GameObject Bullet() {
		if (prefabs.TryGetValue("Bullet", out var cached)) return cached;
		var root = EngineHost.CreatePrefab("Bullet");
		root.AddComponent<SphereCollider>().isTrigger = true;
		root.AddComponent<Rigidbody>().isKinematic = true;
		root.AddComponent<jp.co.Fentatro.CQGrowApp.Bullet>().Set("Explosion", Effect("Explosion", false));
		return prefabs["Bullet"] = root;
	}

	// AdsManager (kept across scenes) routes calls to its children by name: footer banners, interstitials by
	// their master-data key, the rewarded video, and the header banner it shows and hides itself.
	static void Ads() {
		var ads = Build.Go("AdsManager", null, typeof(AdsManager));
		AdMob("HomeFooterBanner", ads, AdMobController.AdType.Banner);
		Build.Go("ShimaFooterBanner", ads.transform, typeof(AMoAdController));
		foreach (var key in new[] { "ApplicationStartInst", "ItemCountZeroInst", "ChangeShimaToBaseInst", "PopUpCloseInst", "BackKeyInst" })
			AdMob(key, ads, AdMobController.AdType.Interstitial);
		foreach (var key in new[] { "TriggerInst", "TriggerInst2" }) Build.Go(key, ads.transform, typeof(AndCController));
		Build.Go("UnityAds", ads.transform, typeof(UnityAdsPlayer));
		var header = Build.UI("HomeHeaderBanner", ads.transform, typeof(Canvas));
		var banner = Build.Image("Banner", header.transform);
		Place(banner.gameObject, 0, 617, 750, 100);
		Build.Text("Text", banner.transform, "AD");
		header.SetActive(false);
	}

	static void AdMob(string name, GameObject parent, AdMobController.AdType type) {
		Build.Go(name, parent.transform).AddComponent<AdMobController>()
			.Set("adType", type).Set("androidAdId", "ca-app-pub-0000000000000000/" + name).Set("iOSAdId", "ca-app-pub-0000000000000000/" + name);
	}

	static GameObject Place(GameObject go, float x, float y, float w, float h) {
		var rect = go.GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector2(x, y);
		rect.sizeDelta = new Vector2(w, h);
		return go;
	}

	static Text Label(string name, Transform parent, string text, float x, float y, float w, float h) {
		var label = Build.Text(name, parent, text);
		Place(label.gameObject, x, y, w, h);
		return label;
	}

	static Button Button(string name, Transform parent, string label, float x, float y, float w, float h, UnityEngine.Object target = null, string method = null) {
		var button = Build.Button(name, parent, label, target, method);
		Place(button.gameObject, x, y, w, h);
		Place(button.transform.Find("Text").gameObject, 0, 0, w, h);
		return button;
	}

	// The UI canvas (750x1334 reference, origin at its centre): the Main, GoingOut and Bonus screens that
	// UIManager switches (in UIType order), and the overlay on top.
	static GameObject UI(out GameObject gauge) {
		var root = Build.UI("UIRoot", null, typeof(Canvas));
		Place(root, 0, 0, 750, 1334);

		var mainUI = Place(Build.UI("MainUI", root.transform), 0, 0, 750, 1334);
		var top = Place(Build.Image("TopContainer", mainUI.transform).gameObject, 0, 492, 750, 150);
		gauge = Place(Build.UI("ExpGauge", top.transform), 0, 20, 600, 60);
		var frame = Place(Build.Image("Frame", gauge.transform).gameObject, 0, 0, 600, 60);
		var fill = Build.Image("Gauge", frame.transform);
		Place(fill.gameObject, 0, 0, 580, 40);
		gauge.AddComponent<ExpGauge>().Set("Gauge", fill).Set("Frame", frame)
			.Set("Value", Label("Value", gauge.transform, "0000/0000", 0, -50, 300, 40));
		var bottom = Place(Build.Image("BottomContainer", mainUI.transform).gameObject, 0, -517, 750, 300);
		var small = Button("SmallItemButton", bottom.transform, "Small EXP", -270, 40, 170, 170);
		small.gameObject.AddComponent<LongPressEventTrigger>();
		Stock(small.gameObject, ExpItem.ItemType.Small, null);
		var large = Button("LargeItemButton", bottom.transform, "Large EXP", -80, 40, 170, 170);
		var rest = Place(Build.UI("RestTime", large.transform), 0, -60, 170, 40);
		Label("Text", rest.transform, "00:00", 0, 0, 170, 40);
		Stock(large.gameObject, ExpItem.ItemType.Large, rest);
		var goingOut = Button("GoingOutButton", bottom.transform, "", 120, 40, 180, 120);
		var subMenu = SubMenu(bottom.transform);
		bottom.AddComponent<MainMenu>().Set("SmallExpItemStocker", small.gameObject).Set("LargeExpItemStocker", large.gameObject)
			.Set("GoingOut", goingOut.gameObject).Set("SubMenu", subMenu);

		var outUI = Place(Build.UI("GoingOutUI", root.transform), 0, 0, 750, 1334);
		var outTop = Place(Build.Image("TopContainer", outUI.transform).gameObject, 0, 492, 750, 150);
		var outStock = Place(Build.UI("SmallItemStock", outTop.transform), 0, 0, 300, 80);
		Stock(outStock, ExpItem.ItemType.Small, null);
		var outBottom = Place(Build.Image("BottomContainer", outUI.transform).gameObject, 0, -517, 750, 300);
		var back = Button("BackButton", outBottom.transform, "", -200, 40, 200, 120);
		outBottom.AddComponent<GoingOutMainMenu>().Set("SmallExpItemStocker", outStock).Set("Back", back.gameObject)
			.Set("SubMenu", SubMenu(outBottom.transform));
		outUI.SetActive(false);

		var bonusUI = Place(Build.UI("BonusUI", root.transform), 0, 0, 750, 1334);
		var bonusTop = Place(Build.Image("TopContainer", bonusUI.transform).gameObject, 0, 492, 750, 150);
		var bonusStock = Place(Build.UI("SmallItemStock", bonusTop.transform), 0, 0, 300, 80);
		Stock(bonusStock, ExpItem.ItemType.Small, null);
		bonusTop.AddComponent<BonusMainMenu>().Set("SmallExpItemStocker", bonusStock);
		bonusUI.SetActive(false);

		// The overlay: popups go under Contents (a dimmed full-screen image that takes the touches), the fade
		// image covers everything.
		var overlay = Place(Build.UI("Overlay", root.transform), 0, 0, 750, 1334);
		var contents = Place(Build.Image("Contents", overlay.transform).gameObject, 0, 0, 750, 1334);
		contents.GetComponent<Image>().color = new Color(0, 0, 0, 0.5f);
		var fade = Build.Image("Fade", overlay.transform);
		Place(fade.gameObject, 0, 0, 750, 1334);
		fade.color = new Color(0, 0, 0, 0);
		overlay.AddComponent<OverlayManager>().Set("contents", contents).Set("fadeImage", fade);
		root.AddComponent<UIManager>().Set("Uis", new List<GameObject> { mainUI, outUI, bonusUI });
		return root;
	}

	// The possession count of an item type: a zero-padded "SmallCount"/"LargeCount" text (two digits) and, for
	// the large item, the time to the next one.
	static void Stock(GameObject owner, ExpItem.ItemType type, GameObject restTime) {
		var count = Label(type + "Count", owner.transform, "00", 0, 60, 120, 40);
		owner.AddComponent<PossessionExpItemDisplay>().Set("stockNum", count).Set("type", type)
			.Set("useZeroPadding", true).Set("lestTime", restTime);
	}

	// The sub menu button with its slide-up item panel (inside a mask above the button): book, store, game
	// ads and etc.
	static GameObject SubMenu(Transform parent) {
		var button = Button("SubMenuButton", parent, "", 270, 40, 160, 120);
		var manager = button.gameObject.AddComponent<SubMenuManager>();
		button.onClick.AddPersistentListener(manager, "OnTouch");
		var up = Place(Build.Image("UpArrow", button.transform).gameObject, 0, 45, 40, 20);
		var down = Place(Build.Image("DownArrow", button.transform).gameObject, 0, 45, 40, 20);
		var panel = Place(Build.UI("SubMenuPanel", button.transform, typeof(Mask)), -30, 280, 220, 400);
		var items = Place(Build.Image("SubMenuItems", panel.transform).gameObject, 0, 0, 220, 400);
		var names = new[] { "CollectionBookButton", "StoreButton", "GameButton", "EtcButton" };
		var buttons = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++) buttons[i] = Button(names[i], items.transform, "", 0, 150 - 100 * i, 200, 90).gameObject;
		manager.Set("items", items).Set("etcMenu", Popups.EtcMenu()).Set("storePanel", Popups.StorePanel())
			.Set("collectionBookButton", buttons[0]).Set("storeButton", buttons[1]).Set("gameButton", buttons[2])
			.Set("etcButton", buttons[3]).Set("upArrow", up).Set("downArrow", down)
			.Set("subMenuButtonTitle", button.transform.Find("Text").GetComponent<Text>());
		return button.gameObject;
	}

	// The debug menu (kept across scenes): its button shows in InGame and opens a copy of the inactive
	// menu template below it (give a bonus item, force a level-up, close).
	static void DebugMenu() {
		var root = Place(Build.UI("DebugMenu", null, typeof(Canvas)), 0, 0, 750, 1334);
		var menu = root.AddComponent<jp.co.Fentatro.CQGrowApp.DebugMenu>();
		var open = Button("DebugButton", root.transform, "Debug", -315, 520, 100, 60, menu, "OpenMenu");
		var template = Place(Build.Image("DebugMenuPopUp", root.transform).gameObject, 0, 0, 500, 500);
		var view = template.AddComponent<PopUpViewManager>();
		Button("DebugAddItemButton", template.transform, "Add bonus item", 0, 120, 400, 90, menu, "AddItem");
		Button("DebugLevelUpButton", template.transform, "Level up", 0, 0, 400, 90, menu, "ForceLevelUp");
		Button("DebugCloseButton", template.transform, "Close", 0, -120, 400, 90, view, "Close");
		template.SetActive(false);
		menu.Set("OpenButton", open.gameObject).Set("debugMenuPopUp", template)
			.Set("supportedScenes", new List<string> { "InGame" }).Set("oneItemPackItemId", SoomlaAssets.BUY_OF_COIN_120_ITEM_ID);
	}
}

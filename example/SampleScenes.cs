// The sample scenes: "_Menu", listing them, and one scene per sample script, registered under the script's name.
using System;
using System.Linq;
using jp.co.Fentatro.CQGrowApp;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers the sample menu and one scene per sample with EngineHost; the two static fields
/// outlive scene loads, so the prefabs they hold are built once per run.
/// </summary>
static class SampleScenes {
	/// <summary>
	/// Each name must match a scene registered below, because the menu's buttons load scenes by
	/// name; the order here is the order of the menu's rows.
	/// </summary>
	static readonly string[] samples = { "_maioAdsScript", "_notificationScript", "_socialSceneScript", "_soomlaSceneScript",
		"_webviewSceneScript", "ChargeModeSwitcher", "Back", "_CameraController", "CATSManager" };
	static GameObject soul, view;

	/// The menu's buttons load the scene named on them.
	class SampleMenu : MonoBehaviour {
		/// <summary>
		/// Reached through a persistent listener that names this method and passes the scene name
		/// as its argument.
		/// </summary>
		public void Open(string scene) {
			Application.LoadLevel(scene);
		}
	}

	public static void Register() {
		EngineHost.RegisterScene("_Menu", () => {
			// An ad manager a sample left behind would stand in for the game's own.
			var ads = UnityEngine.Object.FindObjectOfType<AdsManager>();
			if (ads != null) UnityEngine.Object.Destroy(ads.gameObject);
			TitleScene.Camera("Main Camera").tag = "MainCamera";
			var canvas = TitleScene.UIRoot();
			var menu = canvas.gameObject.AddComponent<SampleMenu>();
			// Eleven buttons, as rows from y 500 down to 500 - 110 * 10 = -600; "Title" and
			// "InGame" come after the samples.
			foreach (var name in samples.Concat(new[] { "Title", "InGame" }))
				Button(canvas.transform, name, name, null, null).onClick.AddPersistentListener(menu, "Open", name);
		});
		// Holds only what Sample always builds: the camera, the Back object and an empty canvas.
		Sample("Back", canvas => { });
		Sample("ChargeModeSwitcher", canvas => Build.Go("ChargeModeSwitcher", null, typeof(ChargeModeSwitcher)));
		Sample("CATSManager", canvas => Build.Go("CATSManager", null, typeof(CATSManager)));
		Sample("_maioAdsScript", canvas => {
			var go = Build.Go("MaioAds", null, typeof(Talvirio.Ads.MaioPlayer), typeof(Talvirio.Ads.UnityAdsPlayer));
			// Set fills the named field and returns the same component, so the calls chain.
			var script = go.AddComponent<_maioAdsScript>().Set("maioPlayer", go.GetComponent<Talvirio.Ads.MaioPlayer>())
				.Set("unityAdsPlayer", go.GetComponent<Talvirio.Ads.UnityAdsPlayer>());
			Button(canvas.transform, "MaioButton", "maio", script, "OnClickMaio");
			Button(canvas.transform, "UnityAdsButton", "Unity Ads", script, "OnClickUnityAds");
		});
		Sample("_notificationScript", canvas => {
			var panel = Build.UI("NotificationPanel", canvas.transform);
			TitleScene.Fill(panel);
			var script = panel.AddComponent<_notificationScript>();
			// Labels and buttons on the panel count each other: Title 600, Message 510 and Timer
			// 420, then DoingButton 500 - 110 * 3 = 170 and CancelButton 60.
			script.Set("title", Label(panel.transform, "Title", "Notice")).Set("message", Label(panel.transform, "Message", "Your monster is waiting"))
				.Set("timer", Label(panel.transform, "Timer", "10"));
			Button(panel.transform, "DoingButton", "Schedule", script, "OnClickDoing");
			Button(panel.transform, "CancelButton", "Cancel", script, "OnClickCancel");
		});
		Sample("_socialSceneScript", canvas => {
			TitleScene.Singletons(true);
			Build.Go("ReviewPublishChecker", null, typeof(ReviewPublishChecker));
			Build.Go("ReviewManager", null).AddComponent<ReviewManager>()
				.Set("ReviewDialog", Popups.ReviewDialog()).Set("GiveBonusItemInfo", Popups.GiveBonusItemInfo());
			var script = Build.Go("SocialScene", null).AddComponent<_socialSceneScript>();
			// The maio button gets no target or method, so clicking it calls nothing from here.
			script.Set("view", View()).Set("canvas", canvas).Set("maioButton", Button(canvas.transform, "MaioButton", "maio", null, null)).uiRoot = canvas;
			Button(canvas.transform, "AddButton", "Add", script, "OnClickAdd");
			// The overlay is added after the buttons, so as a later sibling it draws over them.
			TitleScene.Overlay(canvas.transform);
		});
		Sample("_soomlaSceneScript", canvas => {
			TitleScene.Singletons(false);
			var script = Build.Go("SoomlaScene", null).AddComponent<_soomlaSceneScript>();
			script.Set("Coins", Label(canvas.transform, "Coins", "")).Set("view", Popups.StorePanel()).Set("canvas", canvas);
			Button(canvas.transform, "BonusButton", "Bonus", script, "ExecBonus");
			Button(canvas.transform, "StoreButton", "Store", script, "ExecStore");
			TitleScene.Overlay(canvas.transform);
		});
		Sample("_webviewSceneScript", canvas => {
			TitleScene.Singletons(true);
			var script = Build.Go("WebviewScene", null).AddComponent<_webviewSceneScript>().Set("webveiwPanel", Popups.RecommendAppsWebViewPanel());
			Button(canvas.transform, "WebviewButton", "Web view", script, "OnClickWebview");
			TitleScene.Overlay(canvas.transform);
		});
		// Registered without Sample, so instead of "Main Camera" it builds its own two cameras.
		EngineHost.RegisterScene("_CameraController", () => {
			Build.Go("Back", null, typeof(Back));
			var oni = TitleScene.Camera("OniCamera");
			oni.tag = "MainCamera";
			var baseCamera = TitleScene.Camera("BaseCamera");
			// With BaseCamera off and OniCamera tagged, the current camera starts as OniCamera.
			baseCamera.GetComponent<Camera>().enabled = false;
			// Each camera sees its own layer from its own place (a tap's soul takes the layer of the camera that spawned it).
			oni.layer = 9;
			baseCamera.layer = 8;
			baseCamera.transform.position = new Vector3(0, 6, -12);
			if (soul == null) soul = EngineHost.CreatePrefab("Soul");
			// Both controllers get the same two cameras and the same soul prefab, but only
			// OniCamera's controller is wired to the button.
			foreach (var camera in new[] { oni, baseCamera })
				camera.AddComponent<_CameraController>().Set("oniCamera", oni.GetComponent<Camera>())
					.Set("baseCamera", baseCamera.GetComponent<Camera>()).Set("Soul", soul);
			Button(TitleScene.UIRoot().transform, "ChangeCameraButton", "Change camera", oni.GetComponent<_CameraController>(), "OnClickChangeCamera");
		});
	}

	/// A scene with a camera, the "Back to Menu" GUI button and a canvas for the sample's own objects.
	static void Sample(string name, Action<Canvas> build) {
		// The camera and Back are built before the sample's own build step, which gets a fresh
		// canvas.
		EngineHost.RegisterScene(name, () => {
			TitleScene.Camera("Main Camera").tag = "MainCamera";
			Build.Go("Back", null, typeof(Back));
			build(TitleScene.UIRoot());
		});
	}

	/// A button in the next free row of its parent, from the top.
	static Button Button(Transform parent, string name, string label, UnityEngine.Object target, string method) {
		var button = Build.Button(name, parent, label, target, method);
		// childCount already includes the new button, so on an empty parent the first row sits at
		// y 500 and the second at 390; rows 90 tall leave 20 between them.
		TitleScene.Place(button.gameObject, 0, 500 - 110 * (parent.childCount - 1), 500, 90);
		return button;
	}

	static Text Label(Transform parent, string name, string text) {
		var label = Build.Text(name, parent, text);
		// Rows are 90 apart and 80 tall; the count includes buttons sharing the parent.
		TitleScene.Place(label.gameObject, 0, 600 - 90 * (parent.childCount - 1), 600, 80);
		return label;
	}

	/// What the social sample adds to its canvas on each tap.
	static GameObject View() {
		// Built on the first call only; later calls return the same object, so the Text child is
		// added just once.
		if (view == null) {
			view = EngineHost.CreatePrefab("View");
			view.AddComponent<RectTransform>();
			Build.Text("Text", view.transform, "Added view");
		}
		return view;
	}
}

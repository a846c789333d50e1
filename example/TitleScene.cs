// The Title scene as the editor would lay it out: the singletons, the title art, the loading counter, tap to start, the overlay.
using jp.co.Fentatro.CQGrowApp;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;

static class TitleScene {
	public static void Register() {
		EngineHost.RegisterScene("Title", () => {
			Camera("Main Camera").tag = "MainCamera";
			Singletons(false);
			Build.Go("SceneLoader", null, typeof(SceneLoader));
			Build.Go("FadeManager", null, typeof(FadeManager));
			var manager = Build.Go("TitleSceneManager", null).AddComponent<TitleSceneManager>();
			var canvas = UIRoot();
			Fill(Build.Image("Title", canvas.transform).gameObject);
			var loading = Build.Text("Loading", canvas.transform, "0%");
			Place(loading.gameObject, 0, -450, 400, 80);
			var progress = loading.gameObject.AddComponent<InitializeProgress>().Set("text", loading);
			// The texts take the font of the player's language that the holder keeps.
			Build.Go("LocalizeFontHolder", null).AddComponent<LocalizeFontHolder>().Set("font", new Font("NotoSansCJKjp-Regular"));
			loading.gameObject.AddComponent<LocalizeFontSelector>();
			var tapToStart = Build.Text("TapToStart", canvas.transform, "Tap to start").gameObject;
			Place(tapToStart, 0, -450, 600, 80);
			tapToStart.AddComponent<LocalizeFontSelector>();
			var touch = Build.UI("TouchScreen", canvas.transform, typeof(Image), typeof(Button));
			Fill(touch);
			touch.GetComponent<Button>().onClick.AddPersistentListener(manager, "OnTouchScreen");
			Overlay(canvas.transform);
			manager.Set("nextScene", "InGame").Set("fadeTime", 1f).Set("scrollMessage", Popups.ScrollMessage())
				.Set("tapToStart", tapToStart).Set("initializeProgress", progress).uiRoot = canvas;
		});
	}

	internal static GameObject Camera(string name) {
		var camera = Build.Go(name, null, typeof(Camera));
		camera.transform.position = new Vector3(0, 1, -10);
		return camera;
	}

	/// Play data, masters and sound; with ads, the ad manager an overlay closing may ask for an interstitial.
	internal static void Singletons(bool ads) {
		Build.Go("PlayDataManager", null, typeof(PlayDataManager));
		Build.Go("MasterDataManager", null, typeof(MasterDataManager));
		Build.Go("AudioManager", null, typeof(AudioManager));
		if (ads) Build.Go("AdsManager", null, typeof(AdsPublishChecker), typeof(AdsManager));
	}

	/// The screen-filling canvas, scaled as a 750-wide reference screen (750x1334 by default).
	internal static Canvas UIRoot() {
		var canvas = Build.UI("UIRoot", null).AddComponent<Canvas>();
		canvas.scaleFactor = Screen.width / 750f;
		return canvas;
	}

	/// The popup overlay over the whole canvas (its height sizes the scrolling story): a hidden "Contents" layer and the fade image.
	internal static OverlayManager Overlay(Transform canvas) {
		var overlay = Build.UI("Overlay", canvas);
		var size = canvas.GetComponent<RectTransform>().rect.size;
		Place(overlay, 0, 0, size.x, size.y);
		var contents = Build.UI("Contents", overlay.transform);
		Fill(contents);
		var fade = Build.Image("Fade", overlay.transform);
		Fill(fade.gameObject);
		fade.color = new Color(0, 0, 0, 0);
		return overlay.AddComponent<OverlayManager>().Set("contents", contents).Set("fadeImage", fade);
	}

	/// Stretched over the whole parent.
	internal static void Fill(GameObject go) {
		var rect = go.GetComponent<RectTransform>();
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;
		rect.sizeDelta = Vector2.zero;
	}

	/// Centre (x, y) relative to the parent's centre, and size.
	internal static void Place(GameObject go, float x, float y, float width, float height) {
		var rect = go.GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector2(x, y);
		rect.sizeDelta = new Vector2(width, height);
	}
}

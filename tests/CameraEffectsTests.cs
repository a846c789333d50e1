/*
 * Exercises the camera rig, touch gestures, particle and background effects, the debug menu, the
 * sample scenes and the title font in two ways. The first five tests run the game from a command
 * script (drag, tap, wait, show, inspect, click) and match text in the printed output, using View
 * and Offset to read numbers back out with regular expressions. The rest build objects directly
 * and step EngineHost one 1/30 s frame at a time, with touches, mouse and scroll wheel set before
 * each frame. Rotations are read from the rig's pivot, which is the camera's parent, and zoom from
 * the camera's local z. Tests that build scene objects destroy them when they finish.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using jp.co.Fentatro.CQGrowApp;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Camera and gestures, effects, the debug menu, the sample scenes and the localised font.
public class CameraEffectsTests {
	// The current camera's position and rotation on a `show` screen.
	static float[] View(string screen) {
		// The six groups are the three position values followed by the three rotation values.
		// Invariant culture keeps "." as the decimal point whatever the machine's locale, and a
		// screen without a view line leaves the groups empty, so Parse throws.
		var m = Regex.Match(screen, @"view: position \(([-\d.]+), ([-\d.]+), ([-\d.]+)\) rotation \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
		return Enumerable.Range(1, 6).Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
	}

	/// <summary>
	/// Reads only the x of the n-th printed offset, counting from 0.
	/// </summary>
	static float Offset(string output, int n) {
		return float.Parse(Regex.Matches(output, @"material Background offset \(([-\d.]+),")[n].Groups[1].Value, CultureInfo.InvariantCulture);
	}

	[Fact]
	public void CameraOrbitsAndZoomsOffUiAndTheSampleSpawnsSoulsAndSwitchesCameras() {
		var data = Start.NewData();
		// On the first launch the help covers the screen: a drag begins on UI and moves nothing.
		var first = Start.InGame(data, "wait 0.3\ndrag 375 800 575 900\nwait 0.3\nshow\npress CloseButton\nrelease CloseButton");
		// Skip(3).Take(2) keeps pitch and yaw, so an unchanged 20 and 180 shows that the drag
		// begun on the help panel did not turn the rig.
		Assert.Equal(new[] { 20f, 180f }, View(Start.Screen(first)).Skip(3).Take(2));
		var output = Start.InGame(data, "drag 375 800 575 900\nshow\nwait 1.5\nshow\ndrag 105 190 305 190\nwait 0.3\nshow\nscroll 1\nwait 1\nshow\n"
			+ "scene _CameraController\ntap 375 667\ninspect Soul\nclick ChangeCameraButton\nshow");
		// Indexes 0 to 3 pair with the four show commands that come before the scene switch.
		float[] dragged = View(Start.Screen(output, 0)), eased = View(Start.Screen(output, 1)), onButton = View(Start.Screen(output, 2)), zoomed = View(Start.Screen(output, 3));
		// An upward drag right turns the pivot; the pitch stays at maxRotX and the turn eases on after release.
		Assert.Equal(20f, dragged[3]);
		// The yaw passes 181 during the drag, then gains more than half a degree during the 1.5 s
		// wait with no finger down.
		Assert.True(dragged[4] > 181f && eased[4] > dragged[4] + 0.5f, dragged[4] + " " + eased[4]);
		// A drag begun on an item button moves nothing; the scroll wheel moves the camera away from the pivot (0, 1, 0).
		Assert.InRange(onButton[4] - eased[4], -0.15f, 0.15f);
		// The pivot sits at (0, 1, 0), so 1 is taken off y before measuring. For example, a camera
		// at (0, 1, -15) gives 15, the starting distance.
		float Distance(float[] v) => new Vector3(v[0], v[1] - 1, v[2]).magnitude;
		Assert.InRange(Distance(onButton), 14.9f, 15.1f);
		Assert.InRange(Distance(zoomed), 15.5f, 17f);
		// The sample: a tap spawns a soul 10 units ahead of the enabled camera, on its layer; the button switches cameras.
		Assert.Contains("Soul(Clone): position (0.0, 1.0, 0.0)", output);
		Assert.Matches(@"Soul\(Clone\):.* layer 9\n", output);
		Assert.Contains("@@@@ True : False", output);
		Assert.Contains("camera: BaseCamera", Start.Screen(output, 4));
	}

	[Fact]
	public void BrazierFlameFollowsExperienceAndTheBackgroundScrolls() {
		var output = Start.InGame(Start.NewData(), "wait 0.5\ninspect SoulContainer\ninspect SoulContainerParticle\ninspect Background\n"
			+ "click LargeItemButton\nwait 3\ninspect SoulContainerParticle\ninspect Background");
		Assert.Contains("SoulContainer(Clone): position (0.0, 1.0, 0.0)", output);
		// 0 of 10 experience: no flame; a large item (5) makes it half its starting size and speed.
		Assert.Contains("startSize 0 startSpeed 0 ", Start.After(output, "inspect SoulContainerParticle"));
		Assert.Contains("startSize 0.5 startSpeed 2.5 ", Start.After(output, "inspect SoulContainerParticle", 1));
		// At the 0.05 per second rate checked at the end of this file, 3 s moves the offset by
		// 0.15. The 0.14 to 0.2 range leaves room for the frames spent on the clicks and inspects.
		Assert.InRange(Offset(output, 1) - Offset(output, 0), 0.14f, 0.2f);
	}

	[Fact]
	public void DebugMenuGivesAPackAndForcesOneLevelThenLocksItsButtonFor15Seconds() {
		var output = Start.InGame(Start.NewData(), "wait 0.3\nshow\nclick DebugButton\nwait 0.3\nshow\nclick DebugAddItemButton\nclick DebugLevelUpButton\n"
			+ "wait 1\nshow\nwait 14.5\nshow");
		Assert.Contains("DebugButton [button]", Start.Screen(output, 0));
		Assert.Contains("DebugAddItemButton [button]", Start.Screen(output, 1));
		// The text after the click shows the pack raising the coin balance to 1.
		Assert.Contains("[Soomla] balance currency_coins = 1\n", Start.After(output, "click DebugAddItemButton"));
		Assert.Contains("[Analytics] stageclear / stage / stage / 2", output);
		// Screen 2 is taken 1 s after the clicks: the button is locked and the popup has closed.
		// Screen 3 comes 14.5 s later, past the 15 s lock, by which time the forced level has
		// reached Lv2.
		var locked = Start.Screen(output, 2);
		Assert.Contains("DebugButton [button, not interactable]", locked);
		Assert.DoesNotContain("DebugMenuPopUp", locked);
		Assert.Contains("DebugButton [button]", Start.Screen(output, 3));
		Assert.Contains("CollectionName \"Main monster Lv2\"", Start.Screen(output, 3));
	}

	[Fact]
	public void SampleScenesRunFromTheMenu() {
		var data = Start.NewData();
		// Seeds the stored coin balance so that the store scene's first screen shows 1 coin.
		File.WriteAllText(Path.Combine(data, "prefs.json"), "{\"soomla.balance.currency_coins\":\"i1\"}");
		var output = Start.Run(data, "click _soomlaSceneScript\nwait 0.2\nshow\nclick BonusButton\nclick BonusButton\nclick StoreButton\nwait 0.5\nshow\n"
			+ "click Back to Menu\nclick _socialSceneScript\nclick AddButton\nclick AddButton\nclick AddButton\nwait 0.5\nshow\n"
			+ "click Back to Menu\nclick _webviewSceneScript\nclick WebviewButton\nwait 0.5\nshow\nclick Back to Menu\n"
			+ "click _notificationScript\nclick DoingButton\nclick CancelButton\nclick Back to Menu\n"
			+ "click _maioAdsScript\nclick MaioButton\nwait 1.2\nclick UnityAdsButton\nwait 1.2\nclick Back to Menu\n"
			+ "click ChargeModeSwitcher\nwait 0.1\nshow\nclick None\nwait 0.1\nshow\nclick Normal\nclick Strong\nclick Wipe\nwait 0.1\nshow\n"
			+ "click Back to Menu\nclick Back\nclick Back to Menu\nwait 0.1\nshow", "--scene", "_Menu");
		Assert.Contains("Coins \"1 Coins\"", Start.Screen(output, 0));
		// The first bonus click can afford its cost and spends the balance down to 0. The second
		// click is answered at once by the shortage message.
		Assert.Contains("Can Afford !!\n[Soomla] balance currency_coins = 0", output);
		Assert.Contains("> click BonusButton\n@@@@@@@ コインが足りません !!", output);
		var store = Start.Screen(output, 1);
		Assert.Contains("Coins \"0 Coins\"", store);
		Assert.Contains("StorePanel(Clone)", store);
		// The third visit opens the review dialog (reviewTermTriggerCount 3); each tap adds a view.
		var social = Start.Screen(output, 2);
		Assert.Contains("ReviewDialog(Clone)", social);
		// Three AddButton clicks give exactly three added views.
		Assert.Equal(3, Regex.Matches(social, @"View\(Clone\)\n\s+Text ""Added view""").Count);
		Assert.Contains("[WebView] show http://webview-sample.example/index.html", output);
		Assert.Contains("WebviewPanel(Clone)", Start.Screen(output, 3));
		// Notification 1 is scheduled for 10 s later, and CancelButton then cancels that same id.
		Assert.Contains("[LocalNotify] schedule 1 in 10s: Notice / Your monster is waiting\n", output);
		Assert.Contains("[LocalNotify] cancel 1\n", output);
		Assert.Matches(@"\[Maio\] video complete MaioAds\n@@@@@@@ 動画再生完了", output);
		Assert.Matches(@"\[UnityAds\] video complete MaioAds\n@@@@@@@ 動画再生完了", output);
		// The switcher label runs None, Normal, Strong, Wipe and back to None, so one click shows
		// Normal and three more clicks wrap it back to None.
		Assert.Contains("gui: [Back to Menu] [None]", Start.Screen(output, 4));
		Assert.Contains("gui: [Back to Menu] [Normal]", Start.Screen(output, 5));
		Assert.Contains("gui: [Back to Menu] [None]", Start.Screen(output, 6));
		// The Back click prints nothing before the next command echo.
		Assert.Contains("> click Back\n> click Back to Menu", output);
		Assert.Contains("scene: _Menu", Start.Screen(output, 7));
	}

	[Fact]
	public void TitleTextsTakeTheLocalisedFont() {
		var output = Start.Run(Start.NewData(), "wait 0.3\ninspect Loading");
		// The Loading text's font line must name the localised font.
		Assert.Contains("  Text font NotoSansCJKjp-Regular\n", Start.After(output, "inspect Loading"));
	}

	// In-process rules: the engine stand-in driven frame by frame.
	static void Frame(params Touch[] touches) {
		EngineHost.SetTouches(touches);
		// Each frame advances time by 1/30 s, so 30 frames make one second.
		EngineHost.Frame(1 / 30f);
	}

	static Touch Finger(int id, float x, float y, TouchPhase phase) {
		return new Touch { fingerId = id, position = new Vector2(x, y), phase = phase };
	}

	/// One finger from (x, y), moved by (dx, dy) each frame for n frames, then lifted.
	static void Drag(float x, float y, float dx, float dy, int n, System.Action whileMoving = null) {
		// Drag(100, 100, 0, 1000, 10) gives Began at (100, 100), ten Moved frames ending at (100,
		// 10100), then Ended there. whileMoving runs between the last Moved frame and the Ended
		// frame, while the finger is still down.
		Frame(Finger(0, x, y, TouchPhase.Began));
		for (int i = 1; i <= n; i++) Frame(Finger(0, x + dx * i, y + dy * i, TouchPhase.Moved));
		whileMoving?.Invoke();
		Frame(Finger(0, x + dx * n, y + dy * n, TouchPhase.Ended));
	}

	static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

	static Transform Rig<T>(string name) where T : Component {
		var pivot = new GameObject(name);
		// The pivot starts pitched 10 degrees and the camera sits 10 units behind it, so the fixed
		// rig is expected to keep exactly these values.
		pivot.transform.rotation = Quaternion.Euler(10, 0, 0);
		var camera = new GameObject("Camera");
		camera.transform.SetParent(pivot.transform, false);
		camera.transform.localPosition = new Vector3(0, 0, -10);
		camera.AddComponent<T>();
		return camera.transform;
	}

	/// <summary>
	/// Folds 0..360 into -180..180 so that limits below zero compare directly. For example, an
	/// angle of 330 becomes -30.
	/// </summary>
	static float Pitch(Transform camera) { return Mathf.Repeat(camera.parent.eulerAngles.x + 180, 360) - 180; }
	static float Yaw(Transform camera) { return Mathf.Repeat(camera.parent.eulerAngles.y + 180, 360) - 180; }

	[Fact]
	public void OrbitAndZoomStayWithinTheirLimitsAndEaseToAStop() {
		var camera = Rig<BaseCameraController>("TestRig");
		Frame();
		// A 10000 px upward drag stops at the 20 degree pitch limit, and the downward drag stops
		// at -30.
		Drag(100, 100, 0, 1000, 10);
		Assert.Equal(20f, Pitch(camera), 2);
		Drag(100, 1200, 0, -1000, 10);
		Assert.Equal(-30f, Pitch(camera), 2);
		Drag(100, 100, 50, 0, 5);
		float released = Yaw(camera);
		// After 45 frames (1.5 s) the yaw has eased on by more than half a degree. It then changes
		// by under 0.1 over the next 30 frames, so it has come to rest.
		Frames(45);
		float later = Yaw(camera);
		Frames(30);
		Assert.True(later > released + 0.5f);
		Assert.Equal(later, Yaw(camera), 0.1f);
		// Two seconds of wheel input at 10 push the camera out to the far limit, z = -20.
		EngineHost.SetScrollWheel(10);
		Frames(60);
		Assert.Equal(-20f, camera.localPosition.z, 3);
		// Two fingers spreading apart zoom in, down to minZoom.
		Frame(Finger(0, 300, 600, TouchPhase.Began), Finger(1, 400, 600, TouchPhase.Began));
		for (int i = 1; i <= 5; i++) Frame(Finger(0, 300 - 1000 * i, 600, TouchPhase.Moved), Finger(1, 400 + 1000 * i, 600, TouchPhase.Moved));
		// The final positions repeat the fifth Moved frame: 300 - 5000 = -4700 and 400 + 5000 =
		// 5400. This pinch is wide enough to reach the near limit of -1.
		Frame(Finger(0, -4700, 600, TouchPhase.Ended), Finger(1, 5400, 600, TouchPhase.Ended));
		Frames(60);
		Assert.Equal(-1f, camera.localPosition.z, 3);
		// The fixed camera keeps its place and pivot whatever the gestures.
		var fixedCamera = Rig<FixingCameraController>("TestFixedRig");
		Drag(100, 100, 30, 30, 10);
		EngineHost.SetScrollWheel(10);
		Frames(5);
		// The fixed rig's 10 degree pitch and its z of -10 are the values Rig set.
		Assert.Equal(10f, Pitch(fixedCamera), 3);
		Assert.Equal(-10f, fixedCamera.localPosition.z, 3);
		Object.DestroyImmediate(camera.parent.gameObject);
		Object.DestroyImmediate(fixedCamera.parent.gameObject);
	}

	[Fact]
	public void GesturesBegunOnUiOtherThanTheContainersMoveNothingAndSwipesSetTheFlag() {
		var canvas = new GameObject("TestCanvas");
		canvas.AddComponent<RectTransform>();
		canvas.AddComponent<Canvas>();
		// Each rect is 200 by 100. The Button is centred on the canvas, and TopContainer sits 500
		// units higher.
		foreach (var (name, y) in new[] { ("Button", 0f), ("TopContainer", 500f) }) {
			var go = new GameObject(name);
			var rect = go.AddComponent<RectTransform>();
			go.transform.SetParent(canvas.transform, false);
			go.AddComponent<Image>();
			rect.anchoredPosition = new Vector2(0, y);
			rect.sizeDelta = new Vector2(200, 100);
		}
		var camera = Rig<BaseCameraController>("TestRig");
		Frame();
		// (375, 667) is the canvas centre, where the Button sits. 1167 = 667 + 500 lands on
		// TopContainer, which does not count as UI, and (50, 50) lands on no rect at all.
		Assert.True(BaseCameraController.IsTouchOnUi(new Vector2(375, 667)));
		Assert.False(BaseCameraController.IsTouchOnUi(new Vector2(375, 1167)));
		Assert.False(BaseCameraController.IsTouchOnUi(new Vector2(50, 50)));
		Drag(375, 667, 40, 0, 5);
		Frames(10);
		Assert.Equal(0f, Yaw(camera), 3);
		bool swiping = false;
		// The swipe flag is read while the finger is still down and is checked again after
		// release, when it has cleared.
		Drag(375, 1167, 40, 0, 5, () => swiping = BaseCameraController.IsSwipeOnUi());
		Assert.True(swiping);
		Assert.False(BaseCameraController.IsSwipeOnUi());
		Frames(10);
		// A drag begun on the container still turns the rig, unlike the one begun on the Button.
		Assert.True(Yaw(camera) > 1f);
		Object.DestroyImmediate(camera.parent.gameObject);
		Object.DestroyImmediate(canvas);
	}

	[Fact]
	public void ATapSpawnsOneSoulFromTheEnabledCameraAndTheSwitchLeavesOneEnabled() {
		var soul = EngineHost.CreatePrefab("TestSoul");
		GameObject oni = new GameObject("TestOni"), other = new GameObject("TestBase");
		oni.AddComponent<Camera>();
		other.AddComponent<Camera>();
		oni.layer = 9;
		other.layer = 8;
		other.transform.position = new Vector3(0, 5, -20);
		other.GetComponent<Camera>().enabled = false;
		foreach (var go in new[] { oni, other }) {
			var controller = go.AddComponent<_CameraController>();
			Start.SetField(controller, "oniCamera", oni.GetComponent<Camera>());
			Start.SetField(controller, "baseCamera", other.GetComponent<Camera>());
			Start.SetField(controller, "Soul", soul);
		}
		Frame();
		// A press in one frame and a release in the next make one tap. Both controllers see it,
		// yet only one soul appears.
		EngineHost.SetMouse(new Vector3(375, 667), true);
		Frame();
		EngineHost.SetMouse(new Vector3(375, 667), false);
		Frame();
		var souls = EngineHost.SceneRoots().Where(g => g.name == "TestSoul(Clone)").ToList();
		Assert.Single(souls);
		Assert.Equal(9, souls[0].layer);
		// The soul takes the enabled camera's layer (9) and lies 10 units from that camera.
		Assert.Equal(10f, Vector3.Distance(oni.transform.position, souls[0].transform.position), 3);
		// Whether both cameras start enabled or both disabled, one switch leaves exactly one of
		// them on.
		foreach (var both in new[] { true, false }) {
			oni.GetComponent<Camera>().enabled = other.GetComponent<Camera>().enabled = both;
			oni.GetComponent<_CameraController>().OnClickChangeCamera();
			Assert.True(oni.GetComponent<Camera>().enabled != other.GetComponent<Camera>().enabled);
		}
		foreach (var go in souls.Append(oni).Append(other)) Object.DestroyImmediate(go);
	}

	[Fact]
	public void ParticlesScaleFromTheirStartingValuesWithinZeroToOneAndTheBackgroundCyclesIn20Seconds() {
		var root = new GameObject("TestEffect");
		var particle = new GameObject("Particle").AddComponent<ParticleSystem>();
		particle.transform.SetParent(root.transform, false);
		particle.startSize = 2;
		particle.startSpeed = 4;
		particle.gravityModifier = 1;
		var scaler = root.AddComponent<ParticleScaler>();
		// The repeated 0.5 checks that scaling starts from the original values rather than
		// compounding, since a second halving would give 0.5. A scale of 1.5 acts as 1 and gives
		// 2, -1 acts as 0, and 0.25 gives 0.5. Speed is always twice the size and gravity half of
		// it, because the originals are 4 and 1.
		foreach (var (scale, size) in new[] { (0.5f, 1f), (0.5f, 1f), (1.5f, 2f), (-1f, 0f), (0.25f, 0.5f) }) {
			scaler.Scale = scale;
			Assert.Equal(size, particle.startSize, 4);
			Assert.Equal(size * 2, particle.startSpeed, 4);
			Assert.Equal(size / 2, particle.gravityModifier, 4);
		}
		Assert.Equal(0.25f, scaler.Scale);
		var sky = new GameObject("TestSky");
		var material = new Material(Shader.Find("Unlit/Texture"));
		sky.AddComponent<MeshRenderer>().sharedMaterial = material;
		sky.AddComponent<BackgroundScroll>();
		Frame();
		var offset = material.mainTextureOffset;
		// 0.05 per second completes a cycle every 20 s, and y moves in step with x.
		Assert.Equal(Mathf.Repeat(Time.time * 0.05f, 1), offset.x, 4);
		Assert.Equal(offset.x, offset.y);
		Object.DestroyImmediate(root);
		Object.DestroyImmediate(sky);
	}
}

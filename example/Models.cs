// Blank character and stage model prefabs (the game's model assets) for every path the master data names.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp;

static class Models {
	static bool registered;

	/// Registers Characters/<ResourcePath> and Stages/<ModelPath> for every row of the master data.
	public static void Register() {
		if (registered) return;
		registered = true;
		var items = Resources.Load("MasterData/CollectionItem") as Entity_CollectionItem;
		foreach (var sheet in items.sheets)
			foreach (var p in sheet.list) Add(ResourceManager.CharacterDir, p.ResourcePath, true);
		var stages = Resources.Load("MasterData/Stage") as Entity_Stage;
		foreach (var sheet in stages.sheets)
			foreach (var p in sheet.list) Add(ResourceManager.StageDir, p.ModelPath, false);
	}

	static readonly HashSet<string> done = new HashSet<string>();

	static void Add(string dir, string name, bool character) {
		if (string.IsNullOrEmpty(name) || !done.Add(dir + "/" + name)) return;
		EngineHost.RegisterResource(dir + "/" + name, Model(name, character));
	}

	/// A model root: TargetController (normal/zombie materials), NavMeshAgent (off until spawned), and for
	/// characters a tap box, a Rigidbody and the shrink tween; the first child "Body" holds the renderer and Animator.
	static GameObject Model(string name, bool character) {
		var root = EngineHost.CreatePrefab(name);
		var body = Build.Go("Body", root.transform, typeof(MeshRenderer), typeof(Animator));
		var normal = new Material(Shader.Find("Standard")) { name = name + "_normal" };
		var zombie = new Material(Shader.Find("Standard")) { name = name + "_zombie" };
		body.GetComponent<MeshRenderer>().material = normal;
		root.AddComponent<NavMeshAgent>().enabled = false;
		if (character) {
			var box = root.AddComponent<BoxCollider>();
			box.center = new Vector3(0, 1, 0);
			box.size = new Vector3(2, 2, 2);
			var body3d = root.AddComponent<Rigidbody>();
			body3d.isKinematic = true;
			body3d.useGravity = false;
			var shrink = root.AddComponent<TweenScale>();
			shrink.from = Vector3.one;
			shrink.to = Vector3.one * 0.01f;
			shrink.duration = 2;
		}
		var controller = root.AddComponent<TargetController>();
		controller.Set("normalMaterial", normal).Set("zombieMaterial", zombie);
		// A shrunk target is put away (a bonus hit registers no listener of its own).
		if (character) root.GetComponent<TweenScale>().OnFinished.AddPersistentListener(controller, "OnEndTweenerScale");
		return root;
	}
}

// Stand-in for Unity's Resources and ScriptableObject: host-registered assets first, then JSON and PNG files under Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public class ScriptableObject : Object {
		public static ScriptableObject CreateInstance(Type type) {
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Serializer.FillNulls(so, 0);
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type) {
			if (registered.TryGetValue(path, out var asset) && asset != null && type.IsInstanceOfType(asset)) return asset;
			var file = Path.Combine(Root, path);
			bool sprite = type == typeof(Sprite);
			// A .json file under Resources is deserialized into the object it describes, where
			// Unity would load such a file as a TextAsset.
			if (File.Exists(file + ".png") && (sprite || type.IsAssignableFrom(typeof(Texture2D)))) return FromFile(file + ".png", sprite);
			if (File.Exists(file + ".json")) { var so = FromFile(file + ".json", false); return type.IsInstanceOfType(so) ? so : null; }
			return null;
		}
		static Object FromFile(string file, bool sprite) {
			var key = file + (sprite ? "#sprite" : "");
			if (loaded.TryGetValue(key, out var asset) && asset != null) return asset;
			var name = Path.GetFileNameWithoutExtension(file);
			if (file.EndsWith(".json")) asset = Serializer.FromJson(File.ReadAllText(file), name);
			else if (sprite) {
				var tex = (Texture2D)FromFile(file, false);
				asset = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				asset.name = name;
			} else asset = Texture2D.FromPng(File.ReadAllBytes(file), name);
			return loaded[key] = asset;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return (T[])LoadAll(path, typeof(T)); }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		// Every asset at path or in the folder path (and its subfolders), in name order.
		public static Object[] LoadAll(string path, Type type) {
			var prefix = path.Trim('/');
			var found = registered.Where(p => p.Key == prefix || prefix == "" || p.Key.StartsWith(prefix + "/"))
				.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value).Where(type.IsInstanceOfType).ToList();
			var dir = Path.Combine(Root, prefix);
			var files = (Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories) : new string[0])
				.Concat(new[] { dir + ".png", dir + ".json" }.Where(File.Exists))
				.Where(f => f.EndsWith(".png") || f.EndsWith(".json")).OrderBy(f => f, StringComparer.Ordinal);
			foreach (var f in files) {
				var rel = Path.GetRelativePath(Root, f);
				var asset = Load(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length).Replace('\\', '/'), type);
				if (asset != null && !found.Contains(asset)) found.Add(asset);
			}
			var array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}
	}
}

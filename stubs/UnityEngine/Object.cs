// Stand-in for Unity's Object: the null rule for destroyed objects, Destroy, Instantiate and the Find helpers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int nextId;
		internal bool destroyed;
		int id;
		string objectName = "";

		public string name {
			get { return this is Component c ? (c.gameObject != null ? c.gameObject.name : "") : objectName ?? ""; }
			set { if (this is Component c) { if (c.gameObject != null) c.gameObject.name = value; } else objectName = value ?? ""; }
		}
		public int GetInstanceID() { return id != 0 ? id : (id = ++nextId); }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? ReferenceEquals(this, o) : other == null && destroyed; }
		public override int GetHashCode() { return GetInstanceID(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if ((object)obj != null && !obj.destroyed) Engine.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// This stub marks the root GameObject of any object it is given. Unity applies
			// DontDestroyOnLoad only to root objects and logs a warning for any other object.
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		// Components on active scene objects (Unity returns no inactive objects and no prefabs).
		internal static IEnumerable<Component> ActiveComponents(Type type) {
			foreach (var go in Engine.objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy && go.InScene)
					foreach (var c in go.components.ToArray())
						if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
		}
		public static Object FindObjectOfType(Type type) {
			if (type == typeof(GameObject)) return Engine.objects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.InScene);
			return ActiveComponents(type).FirstOrDefault();
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) {
			var found = type == typeof(GameObject)
				? Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.InScene).Cast<Object>().ToList()
				: ActiveComponents(type).Cast<Object>().ToList();
			var array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
	}
}

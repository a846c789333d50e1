// Stand-in for Unity's serialization: which fields are serialized, Instantiate's field copy, non-null defaults, JSON assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine {
	internal static class Serializer {
		/// <summary>
		/// Nesting stops past MaxDepth 7 here, unlike Unity, whose serialization depth limit is 10
		/// levels. Deeper class fields come out null from Copy, are not filled by FillNulls, and
		/// keep their constructed values when read from JSON.
		/// </summary>
		const int MaxDepth = 7;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };

		// Public or [SerializeField] fields of serializable types, base types included; the engine's own
		// component types (this assembly) keep all their state unless [NonSerialized].
		internal static FieldInfo[] Fields(Type type) {
			if (fieldCache.TryGetValue(type, out var cached)) return cached;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType) {
				bool engineType = t.Assembly == typeof(Object).Assembly && Array.IndexOf(coreTypes, t) < 0;
				foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if ((f.IsPublic || engineType || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType))
						list.Add(f);
			}
			return fieldCache[type] = list.ToArray();
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }
		static bool IsSerializableClass(Type t) {
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System") && !typeof(Object).IsAssignableFrom(t);
		}
		static bool IsSerializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Any struct that is not a pointer or by-ref-like type counts as serializable here.
			// Unity serializes only its built-in value types and structs marked [Serializable], so
			// a plain struct field that Unity would skip is copied and read by this stub.
			if (t.IsValueType) return !t.IsPointer && !t.IsByRefLike;
			if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t)) {
				var e = ElementType(t);
				return !e.IsArray && !IsList(e) && IsSerializable(e);
			}
			return IsSerializableClass(t);
		}

		static object NewInstance(Type t) {
			try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth) {
			foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, depth));
		}
		static object Copy(object v, Type type, Dictionary<object, object> map, int depth) {
			if (typeof(Object).IsAssignableFrom(type)) return v != null && map.TryGetValue(v, out var mapped) ? mapped : v;
			if (type == typeof(string)) return v ?? "";
			if (type.IsValueType) return v;
			if (depth > MaxDepth) return null;
			if (type.IsArray || IsList(type)) {
				var e = ElementType(type);
				return Collection(type, e, v == null ? new object[0] : ((IEnumerable)v).Cast<object>().Select(x => Copy(x, e, map, depth + 1)).ToArray());
			}
			var copy = NewInstance(type);
			if (v != null) CopyFields(v, copy, map, depth + 1); else FillNulls(copy, depth + 1);
			return copy;
		}

		// An array or List of the given type holding the items.
		static object Collection(Type type, Type element, object[] items) {
			if (type.IsArray) {
				var a = Array.CreateInstance(element, items.Length);
				for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
				return a;
			}
			var list = (IList)Activator.CreateInstance(type);
			foreach (var x in items) list.Add(x);
			return list;
		}

		// After creation no serialized string, List, array or [Serializable] object is null.
		internal static void FillNulls(object obj, int depth) {
			if (depth > MaxDepth) return;
			foreach (var f in Fields(obj.GetType())) {
				var t = f.FieldType;
				if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
				var v = f.GetValue(obj);
				if (v == null) {
					if (t == typeof(string)) v = "";
					else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else v = NewInstance(t);
					f.SetValue(obj, v);
				}
				if (IsSerializableClass(t)) FillNulls(v, depth + 1);
				else if (v is IList list && IsSerializableClass(ElementType(t)))
					for (int i = 0; i < list.Count; i++) {
						if (list[i] == null) list[i] = NewInstance(ElementType(t));
						FillNulls(list[i], depth + 1);
					}
			}
		}

		// Instantiate of an asset (ScriptableObject, Material, texture...): a copy of its fields.
		internal static Object CloneAsset(Object original) {
			if (original is Material m) return new Material(m) { name = m.name + "(Clone)" };
			var copy = (Object)NewInstance(original.GetType());
			CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// A ScriptableObject asset: {"m_Script": "ClassName", field: value, ...}.
		internal static ScriptableObject FromJson(string json, string name) {
			using (var doc = JsonDocument.Parse(json)) {
				var root = doc.RootElement;
				var script = root.TryGetProperty("m_Script", out var s) ? s.GetString() : null;
				var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
					.FirstOrDefault(t => typeof(ScriptableObject).IsAssignableFrom(t) && (t.FullName == script || t.Name == script));
				if (type == null) { Debug.LogError("The referenced script (" + script + ") on asset " + name + " is missing!"); return null; }
				var so = (ScriptableObject)NewInstance(type);
				ReadFields(root, so, 0);
				FillNulls(so, 0);
				so.name = name;
				return so;
			}
		}
		static void ReadFields(JsonElement e, object target, int depth) {
			foreach (var f in Fields(target.GetType()))
				if (e.TryGetProperty(f.Name, out var v) || FormerName(e, f, out v)) f.SetValue(target, Read(v, f.FieldType, depth));
		}
		static bool FormerName(JsonElement e, FieldInfo f, out JsonElement v) {
			v = default(JsonElement);
			foreach (UnityEngine.Serialization.FormerlySerializedAsAttribute a in f.GetCustomAttributes(typeof(UnityEngine.Serialization.FormerlySerializedAsAttribute), false))
				if (e.TryGetProperty(a.oldName, out v)) return true;
			return false;
		}
		static object Read(JsonElement v, Type type, int depth) {
			if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (type == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetInt32() != 0 : v.GetBoolean();
			if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
			if (type.IsPrimitive || type == typeof(decimal))
				return Convert.ChangeType(v.ValueKind == JsonValueKind.String ? (object)v.GetString() : v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(type)) return v.ValueKind == JsonValueKind.String ? Resources.Load(v.GetString(), type) : null;
			if (type.IsArray || IsList(type)) {
				var e = ElementType(type);
				return Collection(type, e, v.EnumerateArray().Select(x => Read(x, e, depth + 1)).ToArray());
			}
			var obj = NewInstance(type);
			if (v.ValueKind == JsonValueKind.Object && depth <= MaxDepth) ReadFields(v, obj, depth + 1);
			return obj;
		}
	}
}

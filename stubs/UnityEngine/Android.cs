// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject): every call is reported; nothing runs.
using System;
using System.Linq;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) : this(className) {
			EngineHost.Report("Android", "new " + className + "(" + Format(args) + ")");
		}
		internal AndroidJavaObject(string className) { this.className = className; }

		static string Format(object[] args) {
			return string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.className : a == null ? "null" : a.ToString()));
		}
		// Object results are new bridge objects named after the member that returned them; others are default.
		static T Result<T>(string member) {
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T);
		}
		T Report<T>(string member, string args) {
			EngineHost.Report("Android", className + "." + member + args);
			return Result<T>(member);
		}

		public void Call(string methodName, params object[] args) { Report<object>(methodName, "(" + Format(args) + ")"); }
		public T Call<T>(string methodName, params object[] args) { return Report<T>(methodName, "(" + Format(args) + ")"); }
		public void CallStatic(string methodName, params object[] args) { Report<object>(methodName, "(" + Format(args) + ")"); }
		public T CallStatic<T>(string methodName, params object[] args) { return Report<T>(methodName, "(" + Format(args) + ")"); }
		public T Get<T>(string fieldName) { return Report<T>(fieldName, ""); }
		public T GetStatic<T>(string fieldName) { return Report<T>(fieldName, ""); }
		/// <summary>
		/// Empty here because no Java object exists, while Unity's Dispose releases the Java
		/// reference the object holds.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { EngineHost.Report("Android", "class " + className); }
	}
}

// Stand-in for Unity's UnityEngine.Events: UnityEvent with persistent calls (inspector wiring, copied by Instantiate) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

	// One inspector-wired call: target and method name, with an optional stored argument.
	[Serializable]
	public class PersistentCall {
		[SerializeField] internal Object m_Target;
		[SerializeField] internal string m_MethodName;
		[SerializeField] internal PersistentListenerMode m_Mode;
		[SerializeField] internal Object m_ObjectArgument;
		[SerializeField] internal int m_IntArgument;
		[SerializeField] internal float m_FloatArgument;
		[SerializeField] internal string m_StringArgument;
		[SerializeField] internal bool m_BoolArgument;

		internal object Argument {
			get {
				switch (m_Mode) {
					case PersistentListenerMode.Object: return m_ObjectArgument;
					case PersistentListenerMode.Int: return m_IntArgument;
					case PersistentListenerMode.Float: return m_FloatArgument;
					case PersistentListenerMode.String: return m_StringArgument;
					default: return m_BoolArgument;
				}
			}
		}

		internal void Invoke(object[] eventArgs, Type[] eventTypes) {
			if (m_Target == null) return;
			// Void is treated like EventDefined, so a method taking the event's arguments is
			// chosen before a parameterless one; Unity's Void mode binds only a method with no
			// parameters.
			object[] args = m_Mode == PersistentListenerMode.EventDefined || m_Mode == PersistentListenerMode.Void ? null : new[] { Argument };
			MethodInfo method = null;
			for (var t = m_Target.GetType(); method == null && t != null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (m.Name != m_MethodName || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters();
					if (args != null) {
						if (ps.Length == 1 && (args[0] == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(args[0]))) { method = m; break; }
					} else if (ps.Length == eventTypes.Length && ps.Select((p, i) => p.ParameterType.IsAssignableFrom(eventTypes[i])).All(ok => ok)) {
						method = m; args = eventArgs; break;
					} else if (ps.Length == 0 && method == null) {
						method = m; args = new object[0];
					}
				}
			if (method == null) {
				Debug.LogError("UnityEvent: no method " + m_MethodName + " on " + m_Target.GetType().Name);
				return;
			}
			method.Invoke(m_Target, args);
		}
	}

	[Serializable]
	public abstract class UnityEventBase {
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized] List<Delegate> m_Listeners = new List<Delegate>();

		List<Delegate> Listeners { get { return m_Listeners ?? (m_Listeners = new List<Delegate>()); } }
		List<PersistentCall> Calls { get { return m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>()); } }

		public int GetPersistentEventCount() { return Calls.Count; }
		public Object GetPersistentTarget(int index) { return Calls[index].m_Target; }
		public string GetPersistentMethodName(int index) { return Calls[index].m_MethodName; }

		// Inspector wiring: a call on target by method name with the event's own arguments (or none).
		public void AddPersistentListener(Object target, string methodName) { Add(target, methodName, PersistentListenerMode.EventDefined, c => { }); }
		public void AddPersistentListener(Object target, string methodName, int argument) { Add(target, methodName, PersistentListenerMode.Int, c => c.m_IntArgument = argument); }
		public void AddPersistentListener(Object target, string methodName, float argument) { Add(target, methodName, PersistentListenerMode.Float, c => c.m_FloatArgument = argument); }
		public void AddPersistentListener(Object target, string methodName, string argument) { Add(target, methodName, PersistentListenerMode.String, c => c.m_StringArgument = argument); }
		public void AddPersistentListener(Object target, string methodName, bool argument) { Add(target, methodName, PersistentListenerMode.Bool, c => c.m_BoolArgument = argument); }
		public void AddPersistentListener(Object target, string methodName, Object argument) { Add(target, methodName, PersistentListenerMode.Object, c => c.m_ObjectArgument = argument); }
		void Add(Object target, string methodName, PersistentListenerMode mode, Action<PersistentCall> setArg) {
			var call = new PersistentCall { m_Target = target, m_MethodName = methodName, m_Mode = mode, m_StringArgument = "" };
			setArg(call);
			Calls.Add(call);
		}

		protected void AddDelegate(Delegate d) { if (d != null) Listeners.Add(d); }
		/// <summary>
		/// Only the first equal delegate is removed, so a listener added twice still runs once;
		/// Unity's RemoveListener drops every entry with the same target and method.
		/// </summary>
		protected void RemoveDelegate(Delegate d) { Listeners.Remove(d); }
		// Runtime listeners only; persistent calls stay, as in Unity.
		public void RemoveAllListeners() { Listeners.Clear(); }

		// Persistent calls first, then runtime listeners (one whose target object was destroyed is skipped, as in
		// Unity); a failing listener is logged and the rest still run.
		protected void InvokeAll(object[] args, Type[] types) {
			foreach (var call in Calls.ToArray()) Guard(() => call.Invoke(args, types));
			foreach (var d in Listeners.ToArray()) if (!(d.Target is Object o) || o != null) Guard(() => d.DynamicInvoke(args));
		}
		/// <summary>
		/// Unity's UnityEvent.Invoke catches nothing, so there a throwing listener stops the ones
		/// after it and the exception reaches the caller.
		/// </summary>
		static void Guard(Action a) {
			try { a(); } catch (Exception e) {
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Debug.Log("Exception: " + e);
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) { AddDelegate(call); }
		public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
		public void Invoke() { InvokeAll(new object[0], Type.EmptyTypes); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }, new[] { typeof(T0) }); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase {
		public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }
		public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }, new[] { typeof(T0), typeof(T1) }); }
	}
}

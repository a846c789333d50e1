// Stand-in for Unity's coroutine scheduler and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame, waitTick;
		internal float waitTime;
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction {
		internal string scene;
		internal int startFrame;
		public bool allowSceneActivation { get; set; } = true;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}

	internal static class Coroutines {
		static readonly List<Coroutine> running = new List<Coroutine>();
		static int tick;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method) {
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, method = method };
			co.stack.Push(routine);
			running.Add(co);
			Step(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match) {
			foreach (var co in running) if (co.owner == (object)owner && match(co)) co.done = true;
		}

		static void Step(Coroutine co) {
			while (!co.done) {
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Engine.LogException(e); co.done = true; return; }
				if (co.done) return;
				if (!moved) {
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is Coroutine c && c.done) continue;
				co.wait = y;
				co.waitFrame = Time.frameCount;
				co.waitTime = Time.time;
				co.waitTick = tick;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame) {
			switch (co.wait) {
				case WaitForEndOfFrame _: return endOfFrame && co.waitTick < tick;
				case WaitForSeconds w: return !endOfFrame && Time.frameCount > co.waitFrame && Time.time - co.waitTime >= w.seconds;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				case WWW www: return www.isDone;
				default: return !endOfFrame && Time.frameCount > co.waitFrame;
			}
		}

		// One pass of the scheduler: after Update (endOfFrame false) or at the end of the frame.
		internal static void Run(bool endOfFrame) {
			tick++;
			foreach (var co in running.ToArray()) {
				if (co.done) continue;
				if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (Ready(co, endOfFrame)) Step(co);
			}
			running.RemoveAll(c => c.done);
		}
	}
}

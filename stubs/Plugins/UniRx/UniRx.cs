// Stand-in for UniRx: Observable.Interval/Start/TakeWhile/Subscribe handed to System.Reactive; ObserveOnMainThread and UpdateAsObservable on the engine's frame loop.
using System;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx {
	// UniRx's own observable type, so its operators win over System.Reactive's where a file imports both namespaces.
	public interface IObservable<T> : System.IObservable<T> { }

	public struct Unit : IEquatable<Unit> {
		public static readonly Unit Default = new Unit();
		public bool Equals(Unit other) { return true; }
		public override string ToString() { return "()"; }
	}

	sealed class Wrapped<T> : IObservable<T> {
		readonly System.IObservable<T> source;
		public Wrapped(System.IObservable<T> source) { this.source = source; }
		public IDisposable Subscribe(IObserver<T> observer) { return source.Subscribe(observer); }
	}

	public static class Observable {
		internal static IObservable<T> Wrap<T>(System.IObservable<T> source) {
			return source as IObservable<T> ?? new Wrapped<T>(source);
		}

		// As in UniRx, ticks arrive on the main thread (the engine's frame loop).
		public static IObservable<long> Interval(TimeSpan period) {
			return Wrap(Rx.Interval(period)).ObserveOnMainThread();
		}

		// Runs the action on the thread pool, then yields one Unit.
		public static IObservable<Unit> Start(Action action) {
			return Wrap(Rx.Select(Rx.Start(action), _ => Unit.Default));
		}

		public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) {
			return Wrap(Rx.TakeWhile(source, predicate));
		}

		public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) {
			return Wrap(Rx.Create<T>(o => source.Subscribe(
				x => EngineHost.Post(() => o.OnNext(x)),
				e => EngineHost.Post(() => o.OnError(e)),
				() => EngineHost.Post(o.OnCompleted))));
		}
	}

	public static class ObservableExtensions {
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) {
			return System.ObservableExtensions.Subscribe(source, onNext);
		}
	}
}

namespace UniRx.Triggers {
	// Added (once) to a GameObject by UpdateAsObservable: pushes a Unit on each of its Updates.
	public class ObservableUpdateTrigger : MonoBehaviour {
		System.Reactive.Subjects.Subject<Unit> update;

		internal IObservable<Unit> UpdateAsObservable() {
			if (update == null) update = new System.Reactive.Subjects.Subject<Unit>();
			return Observable.Wrap(update);
		}

		void Update() {
			if (update != null) update.OnNext(Unit.Default);
		}

		void OnDestroy() {
			if (update != null) update.OnCompleted();
		}
	}

	public static class ObservableTriggerExtensions {
		public static IObservable<Unit> UpdateAsObservable(this Component component) {
			var trigger = component.GetComponent<ObservableUpdateTrigger>();
			if (trigger == null) trigger = component.gameObject.AddComponent<ObservableUpdateTrigger>();
			return trigger.UpdateAsObservable();
		}
	}
}

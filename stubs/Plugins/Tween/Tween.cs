// Stand-in for the UI tween plug-in: TweenMain components (duration, from/to, PlayForward, OnFinished) and the static Tween helpers.
using UnityEngine.Events;

namespace UnityEngine.UI {
	public abstract class TweenMain : MonoBehaviour {
		public float duration = 1f;
		public UnityEvent OnFinished = new UnityEvent();

		float factor;
		bool playing;
		bool helper;	// added by a static Tween(...): removed once finished

		// Starts from `from`; while playing, a further call lets the running tween go on.
		public void PlayForward() {
			if (playing) return;
			factor = 0f;
			playing = true;
			Apply(0f);
		}

		protected void Update() {
			if (!playing) return;
			factor = duration > 0f ? Mathf.Min(1f, factor + Time.deltaTime / duration) : 1f;
			// Ease in and out.
			Apply(factor * factor * (3f - 2f * factor));
			if (factor < 1f) return;
			playing = false;
			if (helper) Destroy(this);
			OnFinished.Invoke();
		}

		protected abstract void Apply(float t);

		protected static T Begin<T>(GameObject go, float duration, UnityAction onFinish) where T : TweenMain {
			var tween = go.AddComponent<T>();
			tween.duration = duration;
			tween.helper = true;
			if (onFinish != null) tween.OnFinished.AddListener(onFinish);
			return tween;
		}
	}

	public class TweenScale : TweenMain {
		public Vector3 from = Vector3.one;
		public Vector3 to = Vector3.one;

		protected override void Apply(float t) {
			transform.localScale = from + (to - from) * t;
		}

		public static TweenScale Tween(GameObject go, float duration, Vector3 from, Vector3 to, UnityAction onFinish) {
			var tween = Begin<TweenScale>(go, duration, onFinish);
			tween.from = from;
			tween.to = to;
			tween.PlayForward();
			return tween;
		}

		public static TweenScale Tween(GameObject go, float duration, Vector3 to, UnityAction onFinish) {
			return Tween(go, duration, go.transform.localScale, to, onFinish);
		}
	}

	public class TweenPos : TweenMain {
		public Vector3 from;
		public Vector3 to;

		protected override void Apply(float t) {
			transform.localPosition = from + (to - from) * t;
		}

		public static TweenPos Tween(GameObject go, float duration, Vector3 to, UnityAction onFinish) {
			var tween = Begin<TweenPos>(go, duration, onFinish);
			tween.from = go.transform.localPosition;
			tween.to = to;
			tween.PlayForward();
			return tween;
		}
	}

	// Fades the alpha of the object's Graphic (Image, Text, ...).
	public class TweenAlpha : TweenMain {
		public float from = 1f;
		public float to = 1f;

		protected override void Apply(float t) {
			var graphic = GetComponent<Graphic>();
			if (graphic == null) return;
			var color = graphic.color;
			color.a = from + (to - from) * t;
			graphic.color = color;
		}

		public static TweenAlpha Tween(GameObject go, float duration, float to, UnityAction onFinish) {
			var tween = Begin<TweenAlpha>(go, duration, onFinish);
			var graphic = go.GetComponent<Graphic>();
			tween.from = graphic != null ? graphic.color.a : 1f;
			tween.to = to;
			tween.PlayForward();
			return tween;
		}
	}
}

// Stand-in for the Astro ad and social SDKs: banner/interstitial controllers and the Unity Ads video player report each call; a video plays to its end; a share completes.
using System;
using System.Collections;
using UnityEngine;

namespace Astro.Ads {
	// Common part of the AndC and AMoAd ad components: shown and hidden once initialised.
	public abstract class AdController : MonoBehaviour {
		bool initialized;

		protected abstract string Vendor { get; }

		public void Init() {
			initialized = true;
			EngineHost.Report(Vendor, "load " + name);
		}

		public void Show() {
			EngineHost.Report(Vendor, "show " + name + (initialized ? "" : " ignored: not initialised"));
		}

		public void Hide() {
			EngineHost.Report(Vendor, "hide " + name + (initialized ? "" : " ignored: not initialised"));
		}
	}

	public class AndCController : AdController {
		protected override string Vendor { get { return "AndC"; } }
	}

	public class AMoAdController : AdController {
		protected override string Vendor { get { return "AMoAd"; } }
	}

	public class UnityAdsPlayer : MonoBehaviour {
		public Action complete;

		public void Init() {
			EngineHost.Report("UnityAds", "init " + name);
		}

		public void video_start() {
			StartCoroutine(VideoAd.Play("UnityAds", name, () => { if (complete != null) complete(); }));
		}
	}

	// A video ad: starts now, plays for a second of engine time, then ends.
	static class VideoAd {
		internal static IEnumerator Play(string vendor, string name, Action onEnd) {
			EngineHost.Report(vendor, "video start " + name);
			yield return new WaitForSeconds(1f);
			EngineHost.Report(vendor, "video complete " + name);
			onEnd();
		}
	}
}

namespace Astro.Social {
	public enum SocialType { Twitter, Facebook, Line }

	// The share sheet: a share completes on the next frame and calls the done callback set at that time.
	public class SocialSharer {
		static readonly SocialSharer instance = new SocialSharer();
		public static SocialSharer Instance { get { return instance; } }

		public Action done;
		public Action cancel;

		public void Tweet(SocialType type, string text, string url, string imagePath) {
			EngineHost.Report("SocialSharer", "share " + type + ": " + text + (url != null ? " " + url : "") + (imagePath != null ? " [" + imagePath + "]" : ""));
			EngineHost.Post(() => {
				EngineHost.Report("SocialSharer", "share " + type + " done");
				if (done != null) done();
			});
		}
	}
}

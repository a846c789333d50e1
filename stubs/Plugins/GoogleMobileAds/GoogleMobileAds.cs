// Stand-in for the Google Mobile Ads SDK: banners and interstitials report each call; an ad loads, shows and closes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api {
	public enum AdPosition { Top, Bottom, Center, TopLeft, TopRight, BottomLeft, BottomRight }

	public class AdSize {
		public static readonly AdSize Banner = new AdSize(320, 50);
		public readonly int Width, Height;
		public AdSize(int width, int height) { Width = width; Height = height; }
	}

	public class AdRequest {
		internal readonly List<string> TestDevices;
		AdRequest(List<string> testDevices) { TestDevices = testDevices; }

		public class Builder {
			readonly List<string> testDevices = new List<string>();
			public Builder AddTestDevice(string deviceId) { testDevices.Add(deviceId); return this; }
			public AdRequest Build() { return new AdRequest(new List<string>(testDevices)); }
		}
	}

	public class BannerView {
		readonly string adUnitId;
		readonly AdPosition position;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
			this.adUnitId = adUnitId;
			this.position = position;
			EngineHost.Report("AdMob", "banner " + adUnitId + " " + adSize.Width + "x" + adSize.Height + " at " + position);
		}

		/// <summary>
		/// In this stub, loading only writes a report, so the banner is ready at once and never
		/// fails, whereas the real SDK requests the ad over the network and can fail.
		/// </summary>
		public void LoadAd(AdRequest request) { EngineHost.Report("AdMob", "banner " + adUnitId + " loaded" + Test(request)); }
		internal static string Test(AdRequest request) { return request.TestDevices.Count > 0 ? " (test ad for " + string.Join(", ", request.TestDevices) + ")" : ""; }
		public void Show() { EngineHost.Report("AdMob", "banner " + adUnitId + " shown at " + position); }
		public void Hide() { EngineHost.Report("AdMob", "banner " + adUnitId + " hidden"); }
	}

	// Loads on the next frame; Show shows it and it closes on the frame after.
	public class InterstitialAd {
		readonly string adUnitId;
		bool loaded, destroyed;

#pragma warning disable CS0067	// never raised: the stand-in ad always loads
		public event EventHandler<EventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public bool IsLoaded() { return loaded && !destroyed; }

		public void LoadAd(AdRequest request) {
			EngineHost.Report("AdMob", "interstitial " + adUnitId + " load");
			EngineHost.Post(() => {
				if (destroyed) return;
				loaded = true;
				EngineHost.Report("AdMob", "interstitial " + adUnitId + " loaded" + BannerView.Test(request));
			});
		}

		public void Show() {
			if (!IsLoaded()) return;
			loaded = false;
			EngineHost.Report("AdMob", "interstitial " + adUnitId + " shown");
			EngineHost.Post(() => {
				EngineHost.Report("AdMob", "interstitial " + adUnitId + " closed");
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}

		public void Destroy() {
			destroyed = true;
			EngineHost.Report("AdMob", "interstitial " + adUnitId + " destroyed");
		}
	}
}

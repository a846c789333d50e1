// Stand-in for the native WebViewObject plug-in: reports the page it shows, its margins and visibility.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour {
	string url;

	// The callback receives messages the page sends to the app; the stand-in page sends none.
	public void Init(Action<string> cb) {
		EngineHost.Report("WebView", "init " + name);
	}

	public void LoadURL(string url) {
		this.url = url;
		EngineHost.Report("WebView", "load " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom) {
		EngineHost.Report("WebView", "margins " + left + " " + top + " " + right + " " + bottom);
	}

	public void SetVisibility(bool visible) {
		EngineHost.Report("WebView", (visible ? "show " : "hide ") + url);
	}

	void OnDestroy() {
		if (url != null) EngineHost.Report("WebView", "close " + url);
	}
}

// Stand-in for Unity's WWW: there is no network, so a request is reported and finishes at once with an error.
namespace UnityEngine {
	public class WWW {
		public WWW(string url) { EngineHost.Report("WWW", "GET " + url); }
		public bool isDone { get { return true; } }
		public string error { get { return "network unavailable"; } }
		public string text { get { return ""; } }
	}
}

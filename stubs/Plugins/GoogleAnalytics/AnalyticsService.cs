// Stand-in for the Google Analytics service behind CGoogleAnalytics: reports each event.
using UnityEngine;

namespace GoogleAnalytics {
	public static class AnalyticsService {
		public static void LogEvent(string category, string action, string label, long value) {
			EngineHost.Report("Analytics", category + " / " + action + " / " + label + " / " + value);
		}
	}
}

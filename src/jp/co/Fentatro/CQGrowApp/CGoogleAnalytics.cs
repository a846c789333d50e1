/*
 * Sends analytics events to Google Analytics through one app-wide singleton component, with each
 * call passed straight to AnalyticsService.LogEvent.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using GoogleAnalytics;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// アナリティクスへのイベント送信
    /// </summary>
    public class CGoogleAnalytics : SingletonMonoBehaviour<CGoogleAnalytics>
    {
        public void Tracking(string category, string action, string label)
        {
            // An event sent without a value is logged with value 0.
            Tracking(category, action, label, 0);
        }

        public void Tracking(string category, string action, string label, long value)
        {
            AnalyticsService.LogEvent(category, action, label, value);
        }
    }
}

// Stand-in for the Talvirio ad and notification SDKs: maio and Unity Ads video players, and local notifications scheduled and cancelled by id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talvirio.Ads {
	public class MaioPlayer : MonoBehaviour {
		public Action<bool> onEndOfPlay;

		public void video_start() {
			StartCoroutine(Astro.Ads.VideoAd.Play("Maio", name, () => { if (onEndOfPlay != null) onEndOfPlay(true); }));
		}
	}

	public class UnityAdsPlayer : Astro.Ads.UnityAdsPlayer { }
}

namespace Talvirio.Notification {
	public enum NotifyType { MarineMessage = 1 }

	public class LocalNotifyScript {
		static readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

		// Schedules (or replaces) the notification with this id, due in `seconds`.
		public void AddLocalPush(string title, string message, int seconds, int id) {
			scheduled[id] = title;
			EngineHost.Report("LocalNotify", "schedule " + id + " in " + seconds + "s: " + title + " / " + message);
		}

		public void CancelLocalPush(int id) {
			bool had = scheduled.Remove(id);
			EngineHost.Report("LocalNotify", "cancel " + id + (had ? "" : " (none scheduled)"));
		}
	}
}

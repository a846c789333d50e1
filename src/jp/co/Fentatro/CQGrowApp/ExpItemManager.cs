/*
 * Produces Large and Small experience items on per-type timers: Update adds an item whenever a
 * type's interval has elapsed and it is below its limits, with Large items going to a capped
 * possession count and Small ones to a capped stock list. UseStockItem turns stock into Small
 * possession, and UseItem spends possessions for experience. Initialize reads limits, intervals
 * and exp values from master data, then Reset fills Large possession and the stock.
 * addSuspendCount credits whole elapsed intervals at Start and on resume, while pausing schedules
 * local notifications.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using System;
using System.Collections.Generic;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp
{
	[Serializable]
	public class ExpItem
	{
		public ItemType type;
		
		public ExpItem(ItemType t){
			this.type = t;
		}
		
		public enum ItemType { Small, Large }
	}

	public class ExpItemManager : SingletonMonoBehaviour<ExpItemManager>, IPlayDataControl
	{
		[Serializable]
		public class OnUpdatePossessionItemEvent : UnityEvent<ExpItem>{};
		
		[FormerlySerializedAs("OnUpdatePossessionItem")]
		[SerializeField]
		protected OnUpdatePossessionItemEvent onUpdatePossessionItem = new OnUpdatePossessionItemEvent ();
		public OnUpdatePossessionItemEvent OnUpdatePossessionItem { get { return this.onUpdatePossessionItem; } set { this.onUpdatePossessionItem = value; } }
		
		[Serializable]
		public class OnUpdateStockItemEvent : UnityEvent<ExpItem>{};
		
		[FormerlySerializedAs("OnUpdateStockItem")]
		[SerializeField]
		protected OnUpdateStockItemEvent onUpdateStockItem = new OnUpdateStockItemEvent ();
		public OnUpdateStockItemEvent OnUpdateStockItem { get { return this.onUpdateStockItem; } set { this.onUpdateStockItem = value; } }
		
		[Serializable]
		public class OnAddStockItemEvent : UnityEvent<ExpItem>{};

		[FormerlySerializedAs("OnAddStockItem")]
		[SerializeField]
		protected OnAddStockItemEvent onAddStockItem = new OnAddStockItemEvent ();
		public OnAddStockItemEvent OnAddStockItem { get { return this.onAddStockItem; } set { this.onAddStockItem = value; } }

		/// <summary>
		/// Per-type count, clamped to possessionLimit by AddPossessionItem; Large is filled by
		/// production and Small by collection items.
		/// </summary>
		private Dictionary<ExpItem.ItemType, int> possessionItems;
		/// <summary>
		/// Small items waiting to be used, at most smallExpItemStockLimit long; entries may be one
		/// shared ExpItem instance, since AddStockItem adds the same object num times.
		/// </summary>
		private List<ExpItem> stockItems;
		private Dictionary<ExpItem.ItemType, GameTimer> productTimers;

		public Dictionary<ExpItem.ItemType, int> possessionLimit;
		public int smallExpItemStockLimit;
		public float smallExpItemProductionInterval;
		public float largeExpItemProductionInterval;
		public int smallExpItemExp;
		public int largeExpItemExp;

		private static readonly int LN_LARGE_KEY = 100;
		private static readonly int LN_REMINDER_KEY = 101;
		
		protected override void Initialize () {
			base.Initialize ();
			
			GameSystemMaster system = SingletonMonoBehaviour<MasterDataManager>.Instance.GameSystem;
			possessionLimit = new Dictionary<ExpItem.ItemType, int>();
			possessionLimit[ExpItem.ItemType.Small] = system.smallExpItemPossessionLimit;
			possessionLimit[ExpItem.ItemType.Large] = system.largeExpItemPossessionLimit;
			smallExpItemStockLimit = system.smallExpItemStockLimit;
			smallExpItemProductionInterval = system.smallExpItemProductionInterval;
			largeExpItemProductionInterval = system.largeExpItemProductionInterval;
			smallExpItemExp = system.smallExpItemExp;
			largeExpItemExp = system.largeExpItemExp;
			
			possessionItems = new Dictionary<ExpItem.ItemType, int> ();
			stockItems = new List<ExpItem> ();
			productTimers = new Dictionary<ExpItem.ItemType, GameTimer> ();

			// Every enum value gets an entry before Reset, which indexes both dictionaries and
			// would throw on a missing key.
			foreach (ExpItem.ItemType i in Enum.GetValues(typeof(ExpItem.ItemType))) {
				possessionItems.Add (i, 0);
				productTimers.Add (i, new GameTimer ());
			}
			Reset ();
		}

		public void Reset () {
			foreach (ExpItem.ItemType i in Enum.GetValues(typeof(ExpItem.ItemType))) {
				possessionItems [i] = 0;
				productTimers [i].ResetTimer ();
			}

			ExpItem lrgItem = new ExpItem (ExpItem.ItemType.Large);
			// Filling Large to the limit also suspends its timer through AddPossessionItem.
			AddPossessionItem (lrgItem, possessionLimit [ExpItem.ItemType.Large]);

			StockFullCharge ();
		}

		public void LoadData (PlayData data) {
			// The manager now shares these collections with data rather than holding copies, and
			// Resume then restarts every timer except a full Large one.
			this.possessionItems = data.possessionItems;
			this.stockItems = data.stockItems;
			this.productTimers = data.productTimers;

			Resume ();
			Debug.Log ("stockItems.count: " + stockItems.Count);
		}

		public void SaveData (PlayData data) {
			data.possessionItems = this.possessionItems;
			data.stockItems = this.stockItems;
			data.productTimers = this.productTimers;
		}

		private void Start () {
			// Credits whole intervals that passed since each timer's stored time before the first
			// Update.
			addSuspendCount ();
		}

		private void Update () {
			foreach (ExpItem.ItemType i in Enum.GetValues(typeof(ExpItem.ItemType))) {
				if(IsProducible(i)){
					Product(i);
				}
			}
		}

		private void OnApplicationPause(bool pauseStatus) {

			if (pauseStatus) {

				// LocalNotification
				// Item Full notification set
				int itemFullTime = getTimeItemFull (ExpItem.ItemType.Large);
				Debug.Log ("LocalNotification. <LargeItem> set = " + itemFullTime);
				Talvirio.Notification.LocalNotifyScript ln = new Talvirio.Notification.LocalNotifyScript ();
				// Zero means Large is full, or one short with under a second left, so no full
				// notification is scheduled; the reminder below is scheduled either way.
				if (itemFullTime > 0) {
					ln.AddLocalPush (
						SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText ("LN_LargeItemFullTitle"), 
						SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText ("LN_LargeItemFullText"), 
						itemFullTime, 
						LN_LARGE_KEY
					);
				}
				// Reminder notification set
				int reminder = SingletonMonoBehaviour<MasterDataManager>.Instance.GameSystem.localNotificationReminder;
				ln.AddLocalPush (
					SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText ("LN_ReminderTitle"), 
					SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText ("LN_ReminderText"), 
					reminder, 
					LN_REMINDER_KEY
				);

				SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking ("sleep", "background", "background");
			} else {
				// Coming back credits the intervals spent in the background, then cancels both
				// pending notifications.
				addSuspendCount ();

				Talvirio.Notification.LocalNotifyScript ln = new Talvirio.Notification.LocalNotifyScript ();
				ln.CancelLocalPush (LN_LARGE_KEY);
				ln.CancelLocalPush (LN_REMINDER_KEY);

				SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking ("sleep", "foreground", "foreground");
			}
		}

		private int getTimeItemFull (ExpItem.ItemType t) {
			// For example, limit 5, holding 2, interval 3600 and 1200 seconds left: emptyNum is 2,
			// giving 2 * 3600 + 1200 = 8400 seconds.
			int emptyNum = possessionLimit [t] - possessionItems [t] - 1/* 09:59:59→10:00:00入手とカウントされるから 1 を引くようにしておく */;
			if (emptyNum < 0) {
				return 0;
			}
			float interval = (t == ExpItem.ItemType.Small) ? smallExpItemProductionInterval : largeExpItemProductionInterval;
			int time = emptyNum * (int)interval + (int)GetRemainingProductTime (t);
			
			return time;
		}

		private void addSuspendCount () {
			foreach (ExpItem.ItemType i in Enum.GetValues(typeof(ExpItem.ItemType))) {
				ExpItem item = new ExpItem (i);

				int pc = GetProgressProductCount(i);
				
				if (pc > 0) {
					// Restarting the timer drops any partial interval beyond the whole items
					// counted; it comes before the add, whose event saves the game.
					ResetProductTimer (i);
					if (item.type == ExpItem.ItemType.Large) {
						Debug.Log ("Larget Item Add Count. [" + pc + "]");
						// Large credit goes straight to possession and is clamped at its limit.
						AddPossessionItem(item, pc);
					}
					else {
						Debug.Log ("Small Item Add Count. [" + pc + "]");
						// Small credit goes to stock and stops at the stock limit; any excess is
						// lost.
						AddStockItem(item, pc);
					}
				}
			}
		}

		private bool IsLimitOverPossessionItem (ExpItem.ItemType t) {
			return possessionLimit[t] <= CountPossessionItem(t);
		}

		public bool IsProducible (ExpItem.ItemType t) {
			// Small production also halts while Small possession is at its limit, even though
			// produced Small items go to stock.
			if (IsLimitOverPossessionItem (t)) {
				return false;
			}
			if (t == ExpItem.ItemType.Small && smallExpItemStockLimit <= CountStockItem ()) {
				return false;
			}
			// Remaining time is clamped at zero, so this passes once the interval has fully
			// elapsed.
			if (GetRemainingProductTime (t) > 0) {
				return false;
			}
			
			return true;
		}

		private ExpItem Product (ExpItem.ItemType t) {
			ExpItem item = new ExpItem (t);
			ResetProductTimer (t);
			if (item.type == ExpItem.ItemType.Large) {
				AddPossessionItem (item);
			} else {
				AddStockItem (item, 1);
			}

			return item;
		}

		private void AddPossessionItem (ExpItem item) {
			AddPossessionItem (item, 1);
		}
		
		private void AddPossessionItem (ExpItem item, int num) {
			// Clamps after adding: limit 3, holding 2, plus 5 leaves 3.
			possessionItems [item.type] += num;
			if (IsLimitOverPossessionItem(item.type)) {
				possessionItems [item.type] = possessionLimit[item.type];
			}

			ExpItem.ItemType t = item.type;
			// Large production pauses at the limit until UseItem resumes the timer.
			if (t == ExpItem.ItemType.Large && possessionItems [t] == possessionLimit [t]) {
				productTimers [t].ResetTimer ();
				productTimers [t].Suspend ();
			}

			onUpdatePossessionItem.Invoke (item);
		}

		public void StockFullCharge () {
			ExpItem item = new ExpItem (ExpItem.ItemType.Small);
			// Asks for the full limit, but the loop in AddStockItem stops once the list is full,
			// so this only tops up.
			AddStockItem (item, smallExpItemStockLimit);
			Debug.Log ("stock full charge: " + CountStockItem ());
		}

		public void AddStockItem (ExpItem item, int num = 1) {
			// Adds one at a time and stops at the limit, so limit 10 with 8 stocked and num 5 adds
			// 2; both events fire even when nothing was added.
			for (int i=0; i < num; i++) {
				if (smallExpItemStockLimit <= CountStockItem ()) {
					break;
				}
				stockItems.Add (item);
			}

			onAddStockItem.Invoke (item);
			onUpdateStockItem.Invoke (item);
		}

		public void AddItem (CollectionItem item) {
			ExpItem tgt = new ExpItem(ExpItem.ItemType.Small);
			// A collection item's exp becomes that many Small possession items, clamped to the
			// Small limit.
			AddPossessionItem (tgt, item.exp);
		}

		public int UseItem (ExpItem.ItemType t) {
			if (HasPossessionItem (t)) {
				possessionItems [t] -= 1;

				ExpItem item = new ExpItem (t);
				this.onUpdatePossessionItem.Invoke (item);

                // Spending frees room, so a Large timer suspended at the limit starts counting
                // again.
                if (productTimers[t].IsSuspend())
				    productTimers [t].Resume ();

				if (t == ExpItem.ItemType.Small) {
					return smallExpItemExp;
				} else {
                    float baseMaxExp = GameLevelManager.Instance.MaxExp;
                    float largeMaxExpRate = largeExpItemExp;

                    // Large items grant largeExpItemExp percent of the current level's threshold,
                    // rounded down: MaxExp 250 at 30 gives 75.
                    return Mathf.FloorToInt(baseMaxExp * largeMaxExpRate / 100f);
				}
			}
			// With nothing held, the count is unchanged, no event fires and 0 is returned.
			return 0;
		}

		public void UseStockItem (CollectionItem item) {
			if (HasStockItem ()) {
				// Takes the last stock entry; the possession event from AddPossessionItem fires
				// before the stock event.
				int lastIdx = CountStockItem () - 1;
				stockItems.RemoveAt (lastIdx);

				ExpItem expItem = new ExpItem(ExpItem.ItemType.Small);
				AddPossessionItem (expItem, item.exp);

				this.onUpdateStockItem.Invoke (expItem);
			}
		}
		
		public void ResetProductTimer (ExpItem.ItemType t) {
			productTimers[t].ResetTimer();

			if (t == ExpItem.ItemType.Large && possessionItems [t] == possessionLimit[t]) {
				productTimers [t].Suspend ();
			}
		}

		public int GetProgressProductCount (ExpItem.ItemType t) {
			ExpItem item = new ExpItem (t);
			float interval = (item.type == ExpItem.ItemType.Small) ? smallExpItemProductionInterval : largeExpItemProductionInterval;

			TimeSpan timeSpan = DateTime.Now - productTimers[t].time;
			// Whole intervals since the timer's stored time, measured by wall clock: interval 600
			// with 1500 seconds elapsed gives 2.
			int count = Mathf.FloorToInt ((float)timeSpan.TotalSeconds / interval);
			
			return count;
		}

		public float GetRemainingProductTime (ExpItem.ItemType t) {
			ExpItem item = new ExpItem (t);
			float interval = (item.type == ExpItem.ItemType.Small) ? smallExpItemProductionInterval : largeExpItemProductionInterval;

			float progressTime = (float)productTimers [t].GetTotalSeconds ();

			// Interval 600 with 450 seconds progressed leaves 150; past the interval it returns 0.
			float remainingTime = interval - progressTime;
			if (remainingTime < 0f) {
				return 0f;
			}

			return remainingTime;
		}

		public bool HasPossessionItem (ExpItem.ItemType t) {
			return CountPossessionItem (t) > 0;
		}

		public bool HasStockItem () {
			return CountStockItem () > 0;
		}

		public int CountPossessionItem (ExpItem.ItemType t) {
			return possessionItems [t];
		}

		public int CountStockItem () {
			return stockItems.Count;
		}

		public bool IsSuspend (ExpItem.ItemType t) {
			return productTimers [t].IsSuspend ();
		}

		public void Suspend () {
			foreach (GameTimer t in productTimers.Values) {
				t.Suspend();
			}
		}

		public void Resume () {
			foreach (ExpItem.ItemType t in productTimers.Keys) {
				if (t == ExpItem.ItemType.Large) {
					if (possessionItems [t] < possessionLimit [t]) {
						this.productTimers[t].Resume();
					}
				} else {
					this.productTimers[t].Resume();
				}
			}
		}

		public void ClearStock () {
			this.stockItems.Clear ();
			// Listeners receive null here rather than an ExpItem.
			this.onUpdateStockItem.Invoke (null);
		}
	}
}

/*
 * Tracks the player's level and experience, taking each level's threshold from the master exp map
 * and raising an update event from AddExp and Reset. AddExp adds to currentExp and, on reaching
 * maxExp, calls LevelUp, which resets experience to zero and loads the next threshold unless the
 * master maximum level is reached. LoadData and SaveData move only level and currentExp, and
 * maxExp is recomputed on load.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using System;
using System.Collections.Generic;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp
{
	public class GameLevelManager : SingletonMonoBehaviour<GameLevelManager>, IPlayDataControl
	{
		[Serializable]
		public class OnUpdateCurrentExpEvent : UnityEvent{};
		
		[FormerlySerializedAs("OnUpdateCurrentExp")]
		[SerializeField]
		protected OnUpdateCurrentExpEvent onUpdateCurrentExp = new OnUpdateCurrentExpEvent ();
		public OnUpdateCurrentExpEvent OnUpdateCurrentExp { get { return this.onUpdateCurrentExp; } set { this.onUpdateCurrentExp = value; } }

		[Serializable]
		public class OnLevelUpEvent : UnityEvent{};

		[FormerlySerializedAs("OnLevelUp")]
		[SerializeField]
		protected OnLevelUpEvent onLevelUp = new OnLevelUpEvent ();
		public OnLevelUpEvent OnLevelUp { get { return this.onLevelUp; } set { this.onLevelUp = value; } }

		private int currentExp;
		private int maxExp;
		private int level;
		private Dictionary<int, int> expMap;

		public int MaxLevel {
			get {
				return SingletonMonoBehaviour<MasterDataManager>.Instance.GameSystem.maxLevel;
			}
		}

		public int Level {
			get {
				return level;
			}
		}

		public int CurrentExp {
			get {
				return currentExp;
			}
		}

		public int MaxExp {
			get {
				return maxExp;
			}
		}

		protected override void Initialize () {
			base.Initialize ();

			expMap = SingletonMonoBehaviour<MasterDataManager>.Instance.ExpMapMaster.ExpMap;
			currentExp = 0;
			level = 1;
			// The map must hold an entry for level 1, since the indexer throws on a missing key.
			maxExp = expMap [level];
		}

		public void LoadData (PlayData data) {
			this.currentExp = data.currentExp;
			this.level = data.level;
			// A saved level without an entry in expMap uses 9999, as LevelUp does.
			maxExp = expMap.ContainsKey (level) ? expMap [level] : 9999;
		}

		public void SaveData (PlayData data) {
			data.currentExp = this.currentExp;
			data.level = this.level;
		}

		public void Reset () {
			level = 1;
			currentExp = 0;
			maxExp = expMap [level];
			
			this.onUpdateCurrentExp.Invoke ();
		}
		
		public bool AddExp (int value) {
			bool result = false;
			currentExp += value;
			// Only one level is gained per call and any surplus is dropped: at maxExp 100 with 90
			// held, AddExp(50) gives level 2 with currentExp 0. At the maximum level LevelUp does
			// nothing, so currentExp keeps growing and true is still returned.
			if (currentExp >= maxExp) {
				LevelUp ();
				result = true;
			}
			this.onUpdateCurrentExp.Invoke ();
			return result;
		}

		private void LevelUp () {
			if (!IsMaxLevel()) {
				currentExp = 0;
				level++;
				if (expMap.ContainsKey (level)) {
					maxExp = expMap [level];
				} else {
					maxExp = 9999;
				}

				this.onLevelUp.Invoke ();
			}
		}

		public bool IsMaxLevel () {
			return level == MaxLevel;
		}

		public bool IsMultiRouteStartLevel () {
			return level == SingletonMonoBehaviour<MasterDataManager>.Instance.GameSystem.multiRouteStartLevel;
		}
	}
}

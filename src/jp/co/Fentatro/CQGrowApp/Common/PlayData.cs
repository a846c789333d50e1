using System.Collections.Generic;
using System;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp.Common {
	/// <summary>
	/// Saved with BinaryFormatter, so every field type must be serializable, and renaming a field
	/// stops saved data from loading into it.
	/// </summary>
	[Serializable]
	public class PlayData {

		/// <summary>
		/// 進行中StoryRoute
		/// </summary>
		public StoryRouteManager.Route storyRoute;
        
		/// <summary>
		/// クリア済みStoryRoute
		/// </summary>
		public List<StoryRouteManager.Route> clearedRoute;
        
		/// <summary>
		/// インベントリ内アイテム
		/// </summary>
		public Dictionary<ExpItem.ItemType, int> possessionItems;

		/// <summary>
		/// インベントリ外アイテム
		/// </summary>
		public List<ExpItem> stockItems;

		/// <summary>
		/// Expアイテムゲーム時間
		/// </summary>
		public Dictionary<ExpItem.ItemType, GameTimer> productTimers;
        /// <summary>
        /// ゲーム時間
        /// </summary>
        public GameTimer gameTimer = new GameTimer();

        /// <summary>
        /// True until FirstBootEnd. While it is true, SceneManager does not load saved state into
        /// the controls.
        /// </summary>
        public bool isFirstBoot = true;

        /// <summary>
        /// 現在経験ポイント
        /// </summary>
        public int currentExp;

		/// <summary>
		/// レベル
		/// </summary>
		public int level;

		/// <summary>
		/// クリアしたストーリーの回数
		/// </summary>
		public int clearCount;

		/// <summary>
		/// ルート選択中？
		/// </summary>
		public bool isRouteSelecting;


        public GameTimer smallExpItemZeroAdsTimer;

        /// <summary>
        /// Internal: PlayDataManager creates one when no save exists.
        /// </summary>
        internal PlayData() {
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save() {
			PlayDataManager.Instance.Save();
		}
	}
}

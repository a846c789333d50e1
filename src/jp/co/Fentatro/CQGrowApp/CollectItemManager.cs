/*
 * Answers questions about collection items read from master data, keyed by level and then route.
 * It handles lookups, the current stage's enemy item and the completion rate. Get checks HasItem
 * and returns null with a warning for unknown pairs, so GetSpownableEnemy and GetEnemy can also
 * return null. HasSpownableEnemy is that null test. Nothing is cached; every access reads
 * MasterDataManager again.
 */
using System.Collections.Generic;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp
{
	/// <summary>
	/// コレクションに関する管理。
	/// </summary>
	public class CollectItemManager : SingletonMonoBehaviour<CollectItemManager>
	{
		/// <summary>
		/// コレクション一覧。
		/// key=レベル、key=ルート。
		/// </summary>
		public Dictionary<int, Dictionary<StoryRouteManager.Route, CollectionItem>> CollectionItems
		{
			get
			{
				return Master.Items;
			}
		}

		/// <summary>
		/// コレクションマスター
		/// </summary>
		private CollectionItemMaster Master
		{
			get
			{
				return MasterDataManager.Instance.Collection;
			}
		}

		/// <summary>
		/// 収集できるアイテムの数を取得する
		/// </summary>
		/// <returns>アイテムの数</returns>
		public int CountCollectionItem()
		{
			// Taken from the master's Count rather than by counting the nested dictionaries;
			// GetCompleteRate divides by it.
			return Master.Count;
		}

		/// <summary>
		/// collectionを取得
		/// </summary>
		public CollectionItem Get(int level, StoryRouteManager.Route route)
		{
			if (!HasItem(level, route))
			{
				Debug.LogWarning("cannot get collection item. level=" + level + " route=" + route);
				return null;
			}
			return CollectionItems[level][route];
		}

		/// <summary>
		/// SpownableEnemyがあるか確認
		/// </summary>
		public bool HasSpownableEnemy()
		{
			CollectionItem spownableEnemy = GetSpownableEnemy();
			return !(spownableEnemy == null);
		}

		/// <summary>
		/// 出現するエネミーのアイテムを取得
		/// </summary>
		public CollectionItem GetSpownableEnemy()
		{
			int level = GameLevelManager.Instance.Level;
			StoryRouteManager.Route storyRoute = StoryRouteManager.Instance.storyRoute;
			// Uses the player's current level and story route together.
			CollectionItem result = CollectItemManager.Instance.Get(level, storyRoute);
			return result;
		}

		public CollectionItem GetEnemy(int level)
		{
			StoryRouteManager.Route storyRoute = StoryRouteManager.Instance.storyRoute;
			// Same lookup, but the level comes from the caller.
			CollectionItem result = CollectItemManager.Instance.Get(level, storyRoute);
			return result;
		}

		public bool HasItem(int level, StoryRouteManager.Route route)
		{
			if (!CollectionItems.ContainsKey(level))
			{
				return false;
			}
			if (!CollectionItems[level].ContainsKey(route))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 収集したアイテムの割合を計算する
		/// </summary>
		/// <returns>収集したアイテムの割合[%]</returns>
		public int GetCompleteRate()
		{
			int collectItemCount = CountCollectionItem();
			int completedCount = 0;
			foreach (KeyValuePair<int, Dictionary<StoryRouteManager.Route, CollectionItem>> collectionItem in CollectionItems)
			{
				foreach (CollectionItem value in collectionItem.Value.Values)
				{
					if (value.IsCompleteItem())
					{
						completedCount++;
					}
				}
			}
			// Rounds up: 7 of 20 gives 35, and 1 of 3 gives 33.33, which becomes 34. Any completed
			// item therefore shows at least 1.
			int result = Mathf.CeilToInt(completedCount * 100f / collectItemCount);
			return result;
		}

		public bool IsPossessionCollectionItem(CollectionItem item)
		{
			// A Main item counts once the player's level passes its level, so a level-5 item
			// counts from level 6. IsCompleteItem also accepts Main items when clearCount is above
			// zero.
			if (item.route == StoryRouteManager.Route.Main)
			{
				return item.level < GameLevelManager.Instance.Level;
			}
			// Items on other routes count only when their route is cleared.
			return SingletonMonoBehaviour<StoryRouteManager>.Instance.IsClear(item.route);
		}
	}
}

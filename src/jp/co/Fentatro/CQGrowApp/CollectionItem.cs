/*
 * Holds one collection entry copied from a master-data row. It answers story text, model loading
 * and completion questions against the current level and story route.
 */
using System;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp
{
	public class CollectionItem
	{
		public int id;

		public int level;

		public StoryRouteManager.Route route;

		public string resourcePath;

		public string name;

		public string beforeStory;

		public string afterStory;

		public int exp;

		public CollectionItem(Entity_CollectionItem.Param item)
		{
			id = item.Id;
			level = item.Level;
			// Cast straight from the integer, with no range check.
			this.route = (StoryRouteManager.Route)item.Route;
			resourcePath = item.ResourcePath;
			name = item.Name;
			beforeStory = item.BeforeStory;
			afterStory = item.AfterStory;
			exp = item.Exp;
		}

		private static readonly string PageDelimiter = "##";

		public string GetBeforeStory()
		{
			string[] pagedBeforeStory = GetPagedBeforeStory();
			return string.Join("\n", pagedBeforeStory);
		}

		public string[] GetPagedBeforeStory()
		{
			string[] separator = new string[1] { PageDelimiter };
			// Example: "A##B####C" splits into ["A","B","C"] with empty pages dropped;
			// GetBeforeStory joins them as "A\nB\nC".
			return beforeStory.Split(separator, StringSplitOptions.RemoveEmptyEntries);
		}

		public string GetAfterStory()
		{
			return afterStory;
		}

		public GameObject LoadModel()
		{
			return SingletonMonoBehaviour<ResourceManager>.Instance.LoadCharacter(resourcePath);
		}

		public bool IsCurrentStageItem()
		{
			return level == GameLevelManager.Instance.Level && route == StoryRouteManager.Instance.storyRoute;
		}

		public bool IsCompleteItem()
		{
			// A cleared route completes every item on it. A Main item is also complete once any
			// clear exists or its level is below the current one. For example, a level-3 Main item
			// is complete at level 4.
			if (StoryRouteManager.Instance.IsClear(route))
			{
				return true;
			}
			if (route == StoryRouteManager.Route.Main)
			{
				if (StoryRouteManager.Instance.clearCount > 0)
				{
					return true;
				}
				if (level < GameLevelManager.Instance.Level)
				{
					return true;
				}
			}
			return false;
		}

		public string GetCapturePath(bool isComplete)
		{
			// Each id has separate files for the two looks; CharacterCapture writes to these paths
			// and checks them.
			return isComplete ? SingletonMonoBehaviour<ResourceManager>.Instance.GetCompleteCollectionItemCapturePath(id) : SingletonMonoBehaviour<ResourceManager>.Instance.GetNotCompleteCollectionItemCapturePath(id);
		}
	}
}

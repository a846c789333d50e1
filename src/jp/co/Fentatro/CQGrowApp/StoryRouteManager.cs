/*
 * Tracks the current story route, the list of cleared routes, a total clear count and a flag for a
 * pending route choice. It copies them to and from PlayData through LoadData and SaveData. Start
 * subscribes to level-up and raises the flag when the new level is a multi-route start level.
 * SetRoute applies the choice and lowers the flag. Clear counts a completion, reports it to
 * analytics and records the current route.
 */
using UnityEngine;
using System.Collections.Generic;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine.Events;

namespace jp.co.Fentatro.CQGrowApp {
	public class StoryRouteManager : SingletonMonoBehaviour<StoryRouteManager>, IPlayDataControl {
		public enum Route {
			Main = 0,
			Route1,
			Route2,
			Route3
        }

		public Route storyRoute;
		public List<Route> clearedRoute;
		public int clearCount;
		public bool isRouteSelecting;

		protected override void Initialize()
		{
			base.Initialize();

			this.storyRoute = Route.Main;
			this.clearedRoute = new List<Route>();
			this.clearCount = 0;
			this.isRouteSelecting = false;
		}

		public void LoadData(PlayData data)
		{
            this.storyRoute = data.storyRoute;
			// Assigns the list held by PlayData rather than building a new one.
			this.clearedRoute = data.clearedRoute;
			this.clearCount = data.clearCount;
			this.isRouteSelecting = data.isRouteSelecting;
		}

		public void Start()
		{
			GameLevelManager.Instance.OnLevelUp.AddListener(
				delegate ()
                {
					if (GameLevelManager.Instance.IsMultiRouteStartLevel()) {
						StoryRouteManager.Instance.isRouteSelecting = true;
                    }
				}
			);
		}
        
        public void SaveData(PlayData data)
		{
			data.storyRoute = this.storyRoute;
			data.clearedRoute = this.clearedRoute;
			data.clearCount = this.clearCount;
			data.isRouteSelecting = this.isRouteSelecting;
		}

		public bool IsClear(Route route)
		{
            return this.clearedRoute.Contains(route);
		}

		/// <summary>
		/// Main is not required. Only the three side routes must appear in the list.
		/// </summary>
		public bool IsAllClear()
		{
            return this.clearedRoute.Contains(Route.Route1)
                   && this.clearedRoute.Contains(Route.Route2)
                   && this.clearedRoute.Contains(Route.Route3);
		}

		public void Clear()
		{
            // The count rises on every clear, including repeats of a route already cleared, and
            // the new total is sent to analytics.
            this.clearCount++;

            CGoogleAnalytics.Instance.Tracking(
                "clear",
                "all",
                "all",
                this.clearCount
            );

			// The Contains check keeps each route in the list at most once.
			if (!IsClear(this.storyRoute)) {
				this.clearedRoute.Add(this.storyRoute);
			}
        }

        /// <summary>
        /// Only the route goes back to Main. The cleared list, the clear count and the selection
        /// flag are kept.
        /// </summary>
        public void Reset()
		{
			this.storyRoute = Route.Main;
		}

		public void SetRoute(Route route)
		{
			this.storyRoute = route;
			this.isRouteSelecting = false;
		}
	}	
}

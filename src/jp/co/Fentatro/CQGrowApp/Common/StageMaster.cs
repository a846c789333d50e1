/*
 * Loads the Stage master sheet into a lookup of StageItem entries, keyed by level and then by
 * route, and answers queries on it. Get checks HasItem first, so a missing level or route gives
 * null with a warning rather than a dictionary exception.
 */
using System.Collections.Generic;
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp.Common
{
    public class StageMaster: Master
    {
        private Dictionary<int, Dictionary<StoryRouteManager.Route, StageItem>> items;
        /// <summary>
        /// Counts only stored rows, leaving out duplicates that Init skipped.
        /// </summary>
        private int count;

        public StageMaster ()
        {
        }

        public Dictionary<int, Dictionary<StoryRouteManager.Route, StageItem>> Items {
            get {
                return items;
            }
        }

        public int Count {
            get {
                return count;
            }
        }

        public override void Init()
        {
            var load = Resources.Load ("MasterData/Stage") as Entity_Stage;

            items = new Dictionary<int, Dictionary<StoryRouteManager.Route, StageItem>> ();

            foreach (var param in load.sheets[0].list) {
                if (!items.ContainsKey (param.Level)) {
                    items [param.Level] = new Dictionary<StoryRouteManager.Route, StageItem> ();
                }
                var route = (StoryRouteManager.Route)param.Route;
                var item = new StageItem (param);
                // For a repeated level and route pair, the first row in sheet order is kept and
                // later ones are logged and skipped.
                if (items [param.Level].ContainsKey (route)) {
                    Debug.LogError ("stage master load error. level[" + param.Level + "] route[" + route + "] is exist.");
                    continue;
                }
                items [param.Level].Add (route, item);
                this.count++;
            }
        }

        public StageItem Get(int level, StoryRouteManager.Route route)
        {
            if (!HasItem(level, route))
            {
                Debug.LogWarning("cannot get stage item. level=" + level + " route=" + route);
                return null;
            }
            return items [level][route];
        }

        public bool HasItem(int level, StoryRouteManager.Route route)
        {
            // Requires Init to have run, because items is null until then. Both levels of the
            // lookup are checked because a level can exist with only some routes filled in.
            if (!items.ContainsKey (level))
            {
                return false;
            }
            if (!items [level].ContainsKey (route))
            {
                return false;
            }
            return true;
        }

    }
}

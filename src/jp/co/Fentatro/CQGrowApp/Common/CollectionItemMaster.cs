/*
 * Loads the CollectionItem master sheet into a two-level lookup, keyed by level first and story
 * route second, with each row wrapped as a CollectionItem. Items is null and Count is zero until
 * Init runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp.Common
{
    public class CollectionItemMaster : Master
    {
        private Dictionary<int, Dictionary<StoryRouteManager.Route, CollectionItem>> items;
        /// <summary>
        /// Number of rows actually stored. Skipped duplicates are not counted, so it can be lower
        /// than the sheet's row count.
        /// </summary>
        private int count;

        public CollectionItemMaster()
        {
        }

        public Dictionary<int, Dictionary<StoryRouteManager.Route, CollectionItem>> Items
        {
            get
            {
                return items;
            }
        }

        public int Count
        {
            get
            {
                return count;
            }
        }

        public override void Init()
        {
            var load = Resources.Load("MasterData/CollectionItem") as Entity_CollectionItem;

            items = new Dictionary<int, Dictionary<StoryRouteManager.Route, CollectionItem>>();

            foreach(var param in load.sheets[0].list)
            {
                if(!items.ContainsKey(param.Level))
                {
                    items[param.Level] = new Dictionary<StoryRouteManager.Route, CollectionItem>();
                }
                var route = (StoryRouteManager.Route)param.Route;
                var item = new CollectionItem(param);
                // A second row for the same level and route is logged and skipped, so the first
                // row in sheet order wins.
                if(items[param.Level].ContainsKey(route))
                {
                    Debug.LogError("collection master load error. level[" + param.Level + "] route[" + route + "] is exist.");
                    continue;
                }
                items[param.Level].Add(route, item);
                this.count++;
            }
        }
    }
}

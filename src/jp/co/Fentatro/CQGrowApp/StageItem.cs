/*
 * Holds one stage row from master data: id, level, the route cast to StoryRouteManager.Route and a
 * model path. LoadModel passes that path to ResourceManager.LoadStage.
 */
using UnityEngine;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp {
	public class StageItem {
		private int id, level;
		private StoryRouteManager.Route route;
		private string resourcePath;

		public StageItem(Entity_Stage.Param item)
		{
			id = item.Id;
			level = item.Level;
			route = (StoryRouteManager.Route) item.Route;
			resourcePath = item.ModelPath;
		}

		public GameObject LoadModel()
		{
			return SingletonMonoBehaviour<ResourceManager>.Instance.LoadStage (this.resourcePath);
		}
	}	
}

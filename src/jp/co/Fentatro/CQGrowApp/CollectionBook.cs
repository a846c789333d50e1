/*
 * Builds the collection book's pages. For each level from 1 to the master maxLevel and each story
 * route, it instantiates a page prefab only where CollectItemManager holds an entry for that level
 * and route. It also keeps the texture camera in step with the scroll's horizontal page.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp{
	public class CollectionBook : PopUpScrollViewManager {
		[SerializeField]
		private GameObject pagePrefab;

		protected override List<GameObject> LoadItems()
		{
			base.LoadItems();

			var scroll = this.GetComponentInChildren<SnapScrollRect>();
			// The listener reads scroll.hIndex instead of its own arguments. The direct call that
			// follows positions the camera for the starting page.
			scroll.OnUpdateSelect.AddListener (delegate(int hIndex, int vIndex) {
				SingletonMonoBehaviour<CameraChanger>.Instance.SetTextureCameraPosition(scroll.hIndex);
			});
			SingletonMonoBehaviour<CameraChanger>.Instance.SetTextureCameraPosition(scroll.hIndex);

			var list = new List<GameObject>();
			var collectionItems = SingletonMonoBehaviour<CollectItemManager>.Instance.CollectionItems;
			for( var level = 1; level <= MasterDataManager.Instance.GameSystem.maxLevel; level++ ) {
				// コレクションアイテムビューの追加
				if (!collectionItems.ContainsKey (level)) {
					continue;
				}		
				
				foreach( StoryRouteManager.Route route in Enum.GetValues (typeof(StoryRouteManager.Route)) ) {
					if (!collectionItems [level].ContainsKey (route)) {
						continue;
					}	
					
					var item = collectionItems [level] [route];
					var model = GameObject.Instantiate (pagePrefab);
					var page = model.gameObject.GetComponent<CollectionBookPage> ();
					page.LoadItem (item.level, route);
					list.Add (model);
					
				}
			}
			return list;
		}
	}
}

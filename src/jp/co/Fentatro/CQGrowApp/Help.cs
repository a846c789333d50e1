/*
 * Builds the help scroll list: after the base LoadItems, it creates one helpItemPrefab instance
 * per sprite in the "help" resources and puts that sprite on the first Image found in the
 * instance.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;


namespace jp.co.Fentatro.CQGrowApp
{
	public class Help : PopUpScrollViewManager
	{
		[SerializeField]
		private GameObject helpItemPrefab;

		protected override List<GameObject> LoadItems()
		{
			base.LoadItems();
			
			var ret = new List<GameObject>();

			//Resourcesの用意
			Sprite[] sprites = SingletonMonoBehaviour<ResourceManager>.Instance.GetAllSprite ("help");
			foreach (var sprite in sprites)
			{
				var item = Instantiate(helpItemPrefab);
				Image[] images = item.GetComponentsInChildren<Image> ();
				images [0].sprite = sprite;
				ret.Add(item);
			}
			
			return ret;
		}
	}
}

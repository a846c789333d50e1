/*
 * Spawns a book model for every collection item at start and numbers them 0,1,2,… in dictionary
 * enumeration order. It records which number belongs to each level and route. Static methods use
 * that number to swap a model's texture or start a looping spin.
 */
using System.Collections;
using System.Collections.Generic;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp
{
	public class CollectionBookCharacter : MonoBehaviour
	{
		[SerializeField]
		private TargetSpowner targetSpowner;

		/// <summary>
		/// Static, so the maps outlive this component; Start empties them before filling them again.
		/// </summary>
		private static Dictionary<int, GameObject> _bookCharaList = new Dictionary<int, GameObject>();

		private static Dictionary<int, Dictionary<StoryRouteManager.Route, int>> _noMap = new Dictionary<int, Dictionary<StoryRouteManager.Route, int>>();

		private void Start()
		{
			int no = 0;
			_bookCharaList.Clear();
			_noMap.Clear();
			foreach (KeyValuePair<int, Dictionary<StoryRouteManager.Route, CollectionItem>> collectionItem in CollectItemManager.Instance.CollectionItems)
			{
				foreach (CollectionItem item in collectionItem.Value.Values)
				{
					_bookCharaList.Add(no, targetSpowner.CollectionBookSpown(item, no));
					if (!_noMap.ContainsKey(item.level))
					{
						_noMap[item.level] = new Dictionary<StoryRouteManager.Route, int>();
					}
					// Numbering runs across all levels: two routes at the first level get 0 and 1,
					// and the next level starts at 2.
					_noMap[item.level].Add(item.route, no);
					no++;
				}
			}
		}

		public static int GetNo(int level, StoryRouteManager.Route route)
		{
			if (!_noMap.ContainsKey(level) || !_noMap[level].ContainsKey(route))
			{
				Debug.LogError("invalid level or route. level=" + level + " route=" + route);
				// -1 marks an unknown pair; it is never a key in _bookCharaList.
				return -1;
			}
			return _noMap[level][route];
		}

		public static void SetTexture(int level, StoryRouteManager.Route route, bool isNormal)
		{
			int no = GetNo(level, route);
			SetTexture(no, isNormal);
		}

		public static void SetTexture(int no, bool isNormal)
		{
			// Each spawned model is expected to carry a TargetController, which switches between
			// the normal and zombie looks.
			TargetController target = _bookCharaList[no].GetComponent<TargetController>();
			if (isNormal)
			{
				target.SetNormal();
			}
			else
			{
				target.SetZombie();
			}
		}

		public static void CharaRotationStart(int no)
		{
			if (_bookCharaList.ContainsKey(no))
			{
				GameObject chara = _bookCharaList[no];
				// The model is reset to 330° and then given a linear 360° turn every 10 seconds,
				// looping.
				chara.transform.rotation = Quaternion.Euler(0f, 330f, 0f);
				Hashtable args = iTween.Hash("y", 360, "time", 10f, "looptype", iTween.LoopType.loop, "easeType", "linear");
				iTween.RotateAdd(chara, args);
			}
		}
	}
}

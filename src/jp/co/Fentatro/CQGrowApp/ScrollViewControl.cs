/*
 * Small wrapper around a content holder: Add reparents an existing object under it, and ChildCount
 * reports how many children it currently has.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// スクロールビュー要素を管理
    /// </summary>
    public class ScrollViewControl : MonoBehaviour
    {
        #region Inspector
        [SerializeField]
        private GameObject contentHolder;
        #endregion 

        /// <summary>
        /// 要素数
        /// </summary>
        public int ChildCount { get { return contentHolder.transform.childCount; } }

        /// <summary>
        /// 対象のスクロールビューにオブジェクトを追加する
        /// </summary>
        /// <param name="item">追加する要素</param>
        /// <returns>追加した要素</returns>
        public GameObject Add(GameObject item)
        {
            // Reparents the given object without cloning it and keeps its local layout; the same
            // object is returned to the caller.
            item.GetComponent<RectTransform>().SetParent(contentHolder.transform, false);
            return item;
        }
    }
}

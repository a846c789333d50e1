/*
 * Creates one marker per child of a ScrollViewControl and lights the marker at the current
 * horizontal index. The number of markers is fixed from ChildCount when Start runs.
 * OnUpdateSelectItem, wired to a selection event, moves the lit marker.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// スクロールビュー要素マーキング操作管理（マーキングを表示するオブジェクトにアタッチして使用する）
    /// </summary>
    public class ScrollPositionMarkerManager : MonoBehaviour
    {
        #region Inspector
        [SerializeField]
        private ScrollViewControl scrollView;

        [SerializeField]
        private GameObject marker;
        #endregion 

        private void Start()
        {
            markers = new List<ScrollPositionMarker>();

            // Uses the child count as it is at Start; pages added afterwards get no marker.
            for (int i = 0; i < scrollView.ChildCount; i++)
            {
                var itemObj = GameObject.Instantiate(marker);
                itemObj.GetComponent<RectTransform>().SetParent(transform, false);
                markers.Add(itemObj.GetComponent<ScrollPositionMarker>());
            }

            currentIndex = 0;

            if (markers.Count > 0)
            {
                // Index 0 is lit at first; with no children, nothing is lit.
                markers[currentIndex].On();
            }
        }

        /// <summary>
        /// マーキングをリセット
        /// </summary>
        private void ResetScrollMarkers()
        {
            for (int i = 0; i < markers.Count; i++)
            {
                if (i == currentIndex)
                {
                    markers[i].On();
                }
                else
                {
                    markers[i].Off();
                }
            }
        }

        /// <summary>
        /// スクロールビュー要素変更し、要素情報を更新した際、マーキングを更新する
        /// </summary>
        public void OnUpdateSelectItem(int hIndex, int vIndex)
        {
            // Only hIndex is used, so the markers follow horizontal paging; an index outside the
            // marker range leaves every marker off.
            currentIndex = hIndex;
            ResetScrollMarkers();
        }

        /// <summary>
        /// 要素リスト管理
        /// </summary>
        private List<Transform> scrollViewItems;

        private List<ScrollPositionMarker> markers;

        /// <summary>
        /// 現在の要素番号
        /// </summary>
        private int currentIndex;

    }
}

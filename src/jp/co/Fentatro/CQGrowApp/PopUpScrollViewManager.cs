/*
 * Builds a paged popup from a list of page objects. It fills a ScrollViewControl with them and
 * sets the SnapScrollRect page count to match. Awake sets the mask image's alpha to zero and
 * raises it to full when the scroll reports a fixed position. Start takes the pages from LoadItems
 * when that returns any, otherwise from the inspector list. It then shows a close button on every
 * page or only on the last one, and opens the popup. Each close button that gets a handler closes
 * the popup on pointer up through an added EventTrigger.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// ポップアップのスクロールビュー管理
    /// </summary>
    public class PopUpScrollViewManager : PopUpViewManager
    {
        #region Inspector
        /// <summary>
        /// Receives the page objects, which are reparented under its content holder.
        /// </summary>
        [SerializeField]
        private ScrollViewControl scroll;

        /// <summary>
        /// スクロールビューに表示する要素
        /// </summary>
        [SerializeField]
        private List<GameObject> popUpScrollViewItems;

        /// <summary>
        /// 外部から与える場合は各画面がPopUpScrollViewItemだった場合すべてのページにボタンがつく
        /// </summary>
        [SerializeField]
        private bool enableCloseButtonAllPage;
        #endregion

        /// <summary>
        /// Checked inside the OnFixPosition listener registered in Awake.
        /// </summary>
        private bool isFirstFixScrollPosition = true;

        private void Awake()
        {
            //コンポーネントに初期要素をセット
            var snapScrollBase = GetComponentInChildren<SnapScrollRect>();
            // Needs a Mask under the SnapScrollRect with an Image on the same object; alpha 0
            // hides that image until the scroll fixes its position.
            var mask = snapScrollBase.GetComponentInChildren<Mask>().gameObject;
            var maskImage = mask.GetComponent<Image>();
            maskImage.color = new Color(maskImage.color.r, maskImage.color.g, maskImage.color.b, 0);
            
            snapScrollBase.OnFixPosition.AddListener(() =>
            {
                if (isFirstFixScrollPosition)
                {
                    maskImage.color = new Color(maskImage.color.r, maskImage.color.g, maskImage.color.b, 1);
                }
            });
        }

        private void Start()
        {
            PopUpScrollViewItem lastScrollViewItem = null;

            // A subclass's LoadItems replaces the inspector list only when it returns at least one
            // item; null or an empty list keeps the serialized pages.
            var pv_PopUpScrollViewItems = LoadItems();

            if (pv_PopUpScrollViewItems != null && pv_PopUpScrollViewItems.Count > 0)
            {
                popUpScrollViewItems = pv_PopUpScrollViewItems;
            }
            
            var snapScrollBase = GetComponentInChildren<SnapScrollRect>();

            // Only one scroll direction is handled; with both enabled, the page count is left
            // unchanged but the pages are still added.
            if (snapScrollBase.horizontal && snapScrollBase.vertical)
            {
                Debug.LogError("not support both scroll");

            }
            else if (snapScrollBase.vertical)
            {
                snapScrollBase.VerticalPages = popUpScrollViewItems.Count;
            }
            else if(snapScrollBase.horizontal)
            {
                snapScrollBase.HorizontalPages = popUpScrollViewItems.Count;
            }

            foreach (var item in popUpScrollViewItems)
            {
                // Add reparents the given object without cloning it. Each page must carry a
                // PopUpScrollViewItem with closeButton assigned, because the next lines use it
                // directly.
                var newItem = scroll.Add(item);
                lastScrollViewItem = newItem.GetComponent<PopUpScrollViewItem>();
                if (enableCloseButtonAllPage)
                {
                    lastScrollViewItem.closeButton.gameObject.SetActive(true);
                    CloseButtonAddPointerEvent(lastScrollViewItem.closeButton.gameObject);
                }
                else
                {
                    lastScrollViewItem.closeButton.gameObject.SetActive(false);
                }
            }

            // When every page already has a button, the last page keeps the one it got above.
            if(lastScrollViewItem != null && !enableCloseButtonAllPage)
            {
                //最後のページはボタンつける（スクロール値変更は考慮せず、参考に作成したリスト表示のみで使用してください）
                lastScrollViewItem.closeButton.gameObject.SetActive(true);
                // In this mode only the last page gets the pointer-up handler; with three pages,
                // pages 1 and 2 keep their buttons hidden.
                CloseButtonAddPointerEvent(lastScrollViewItem.closeButton.gameObject);
            }

            // Opens only after every page is in place, so onOpen listeners see the finished list.
            Open();
        }

        /// <summary>
        /// リストに表示する要素を取得する
        /// </summary>
        /// <returns>リストに表示する要素</returns>
        protected virtual List<GameObject> LoadItems()
        {
            // Empty by default, so the inspector list is used; subclasses override this to supply
            // pages in code.
            return new List<GameObject>();
        }

        /// <summary>
        /// Adds a new EventTrigger component on every call, with one entry that routes PointerUp to
        /// Close(BaseEventData).
        /// </summary>
        private void CloseButtonAddPointerEvent(GameObject button)
        {
            var pointerUp = new EventTrigger.Entry();
            pointerUp.eventID = EventTriggerType.PointerUp;
            pointerUp.callback.AddListener(Close);
            button.gameObject.AddComponent<EventTrigger>().triggers.Add(pointerUp);
        }

        /// <summary>
        /// Has the signature an EventTrigger callback needs; the event data is ignored.
        /// </summary>
        public void Close(BaseEventData e)
        {
            Close();
        }
    }
}

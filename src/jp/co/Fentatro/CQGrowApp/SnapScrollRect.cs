/*
 * Extends ScrollRect so the content settles on a grid of pages. While the user is not dragging,
 * Update eases normalizedPosition toward targetPosition, which GetSnapPosition gets by multiplying
 * hIndex and vIndex by the per-page spacing. During motion, UpdateIndex rounds the live position
 * to the nearest page and reports it through onUpdateSelect. When a drag ends, OnEndDrag snaps to
 * that page, or moves one page further if the index never changed but the finger travelled past a
 * share of the viewport. Scroll, ScrollHorizontal and ScrollVertical set the indices from code and
 * recompute the target the same way; the spacing must be computed in Awake before any target is.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using System;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// スナップ対応版ScrollRect
    /// </summary>
    public class SnapScrollRect : ScrollRect
    {
        /// <summary>
        /// Listeners receive the horizontal and then the vertical page index each time UpdateIndex
        /// runs.
        /// </summary>
        [Serializable]
        public class OnUpdateSelectEvent : UnityEvent<int, int> { }
        [Serializable]
        public class OnFixPositionEvent : UnityEvent { }

        /// <summary>
        /// Current zero-based page on each axis. UpdateIndex overwrites them while the content
        /// moves, and writing them directly moves nothing until Scroll or OnEndDrag recomputes
        /// targetPosition.
        /// </summary>
        public int hIndex;
        public int vIndex;

        /// <summary>
        /// The serialized page counts are read in Awake; change them at runtime through the
        /// properties so the spacing is recomputed too.
        /// </summary>
        [SerializeField]
        private int horizontalPages = 3;
        [SerializeField]
        private int verticalPages = 3;
        /// <summary>
        /// Lerp factor per second: with 10 and a 0.016 s frame, the content covers 16% of the
        /// remaining distance each frame.
        /// </summary>
        public float smooth = 10.0f;

        /// <summary>
        /// Share of the viewport size a drag must exceed to turn the page when the rounded index
        /// did not change; 0.3 on an 800 px wide viewport needs more than 240 px.
        /// </summary>
        [Range(0, 1)]
        public float snapSensitivity = 0.3f;

        /// <summary>
        /// 現在選択されているページに関するイベント
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("OnUpdateSelect")]
        protected OnUpdateSelectEvent onUpdateSelect = new OnUpdateSelectEvent();

        /// <summary>
        /// スクロールが停止した際に、現在選択されているページに関するイベント
        /// </summary>
        [FormerlySerializedAs("OnFixPosition")]
        [SerializeField]
        protected OnFixPositionEvent onFixPosition = new OnFixPositionEvent();

        /// <summary>
        /// 目標の位置
        /// </summary>
        private Vector2 targetPosition = Vector2.zero;

        /// <summary>
        /// Normalized distance between neighbouring pages, 1 / (pages - 1): three pages give 0.5,
        /// so the pages sit at 0, 0.5 and 1. One page divides by zero and gives float infinity,
        /// which GetSnapPosition never uses because it checks pages &gt; 1.
        /// </summary>
        private float hPerPage;
        private float vPerPage;
        /// <summary>
        /// True between OnBeginDrag and OnEndDrag; Update skips easing meanwhile, so it does not
        /// pull against the finger.
        /// </summary>
        private bool dragging = false;
        /// <summary>
        /// Indices at drag start, compared in OnEndDrag to tell whether the drag alone already
        /// crossed into another page.
        /// </summary>
        private int dragStartHIndex;
        private int dragStartVIndex;
        /// <summary>
        /// Set by the first drag or Scroll call and never cleared; until then, Update does not
        /// derive the index from the position.
        /// </summary>
        private bool isScrollControllActive = false;

        #region -Properties-
        /// <summary>
        /// 横方向のページ数
        /// </summary>
        public int HorizontalPages
        {
            get
            {
                return horizontalPages;
            }
            set
            {
                horizontalPages = value;
                // Recomputes the spacing only: hIndex is not clamped, and targetPosition stays as
                // it is until the next Scroll or drag end. Five pages give 0.25.
                hPerPage = 1.0f / (horizontalPages - 1);
            }
        }

        /// <summary>
        /// 縦方向のページ数
        /// </summary>
        public int VerticalPages
        {
            get
            {
                return verticalPages;
            }
            set
            {
                verticalPages = value;
                vPerPage = 1.0f / (verticalPages - 1);
            }
        }

        /// <summary>
        /// 現在選択されているページに関するイベント
        /// </summary>
        public SnapScrollRect.OnUpdateSelectEvent OnUpdateSelect
        {
            get
            {
                return onUpdateSelect;
            }
            set
            {
                onUpdateSelect = value;
            }
        }

        /// <summary>
        /// スクロールが停止した際に、現在選択されているページに関するイベント
        /// </summary>
        public SnapScrollRect.OnFixPositionEvent OnFixPosition
        {
            get
            {
                return onFixPosition;
            }
            set
            {
                onFixPosition = value;
            }
        }
        #endregion

        #region -MonoBehaviour Methods-
        protected override void Awake()
        {
            base.Awake();

            // The spacing must be ready before Start calls GetSnapPosition.
            hPerPage = 1.0f / (horizontalPages - 1);
            vPerPage = 1.0f / (verticalPages - 1);
        }

        protected override void Start()
        {
            base.Start();
            // Targets the page named by the serialized indices, so the first frames ease there.
            targetPosition = GetSnapPosition();
        }

        private void Update()
        {
            // ドラッグしていない場合
            if (!dragging && normalizedPosition != targetPosition)
            {
                // 指定位置に移動する
                normalizedPosition = Vector2.Lerp(normalizedPosition, targetPosition, smooth * Time.deltaTime);

                // 移動が終了した場合
                if (Vector2.Distance(normalizedPosition, targetPosition) < 0.009f)
                {
                    // 位置を修正する
                    normalizedPosition = targetPosition;
                    // Fires once per settle: after the exact assignment, the positions are equal,
                    // so this branch is skipped until a new target is set.
                    onFixPosition.Invoke();
                }
            }

            if(isScrollControllActive && normalizedPosition != targetPosition)
            {
                // Also runs during a drag, so hIndex follows the page nearest the view;
                // onUpdateSelect therefore fires every frame while the content is away from the
                // target.
                UpdateIndex();
            }

        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            dragging = true;
            isScrollControllActive = true;
            dragStartHIndex = hIndex;
            dragStartVIndex = vIndex;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            // Target from the index UpdateIndex last computed, i.e. the nearest page; the
            // ScrollHorizontal or ScrollVertical calls below replace it when the swipe rule
            // applies.
            targetPosition = GetSnapPosition();
            dragging = false;

            if (viewport != null)
            {
                // Expects a Canvas among the parents: the viewport size is in canvas units and is
                // scaled here to screen pixels to match the pointer positions.
                Canvas canvas = this.gameObject.GetComponentInParent<Canvas>();
                Vector2 vRect = viewport.sizeDelta * canvas.scaleFactor;

                // Total pointer travel since the press, in screen pixels.
                Vector2 startPos = eventData.position - eventData.pressPosition;

                // Only when the drag did not already change the index, so a swipe that crossed
                // into a neighbouring page is not stepped a second time.
                if (horizontal == true && dragStartHIndex == hIndex)
                {
                    float around      = vRect.x;
                    float snapBorder  = around * snapSensitivity;

                    if (Mathf.Abs(startPos.x) > snapBorder)
                    {
                        // Leftward travel (negative x) goes to the next page, rightward to the
                        // previous one.
                        ScrollHorizontal(startPos.x < 0);
                    }
                }

                if (vertical == true && dragStartVIndex == vIndex)
                {
                    float around      = vRect.y;
                    float snapBorder  = around * snapSensitivity;

                    if (Mathf.Abs(startPos.y) > snapBorder)
                    {
                        // Negative y travel goes to the next vertical page.
                        ScrollVertical(startPos.y < 0);
                    }
                }

            }
}
        #endregion

        /// <summary>
        /// Each index is applied only when it lies in 0..pages-1, otherwise that axis keeps its
        /// page; with three horizontal pages, Scroll(5, 0) leaves hIndex unchanged. The target is
        /// recomputed either way, and the result tells whether either index changed.
        /// </summary>
        public bool Scroll(int horizontalIndex, int verticalIndex)
        {
            // Turns on index tracking in Update for scrolls made from code as well.
            isScrollControllActive = true;

            bool isChanged = false;
            int  oldhIndex = hIndex;
            int  oldvIndex = vIndex;

            // 横方向のページ更新
            if (horizontalPages > horizontalIndex && horizontalIndex >= 0)
            {
                hIndex = horizontalIndex;
            }

            // 縦方向のページ更新
            if (verticalPages > verticalIndex && verticalIndex >= 0)
            {
                vIndex = verticalIndex;
            }
            targetPosition = GetSnapPosition();
            isChanged = (oldhIndex != hIndex || oldvIndex != vIndex);
            return isChanged;
        }

        /// <summary>
        /// Looks only at the horizontal axis when horizontal scrolling is enabled, otherwise only
        /// at the vertical one.
        /// </summary>
        public bool isScrollableNext()
        {
            if (this.horizontal)
            {
                return horizontalPages > (hIndex + 1);
            }
            else
            {
                return verticalPages > (vIndex + 1);
            }
        }

        public bool isScrollablePrev()
        {
            if (this.horizontal)
            {
                return (hIndex >= 1);
            }
            else
            {
                return (vIndex >= 1);
            }
        }

        /// <summary>
        /// Steps one page and stays put at either end. hIndex is changed before Scroll runs, so
        /// Scroll sees no change; the oldhIndex comparison supplies the result, true only if the
        /// page moved.
        /// </summary>
        public bool ScrollHorizontal(bool isNext)
        {
            int oldhIndex = hIndex;
            if (isNext)
            {
                if (horizontalPages > (hIndex + 1))
                {
                    hIndex++;
                }
            }
            else
            {
                if (hIndex >= 1)
                {
                    hIndex--;
                }
            }
            return Scroll(hIndex, vIndex) || oldhIndex != hIndex;
        }

        public bool ScrollVertical(bool isNext)
        {
            int oldvIndex = vIndex;
            if (isNext)
            {
                if (verticalPages > (vIndex + 1))
                {
                    vIndex++;
                }
            }
            else
            {
                if (vIndex >= 1)
                {
                    vIndex--;
                }
            }
            return Scroll(hIndex, vIndex) || oldvIndex != vIndex;
        }

        /// <summary>
        /// 現在のスクロールバーの位置を更新
        /// </summary>
        private void UpdateIndex()
        {
            int h = -1;
            int v = -1;

            // 横方向のページ更新
            if (horizontal == true && horizontalPages > 0)
            {
                Vector2 normalizedPos = this.normalizedPosition;
                // Nearest page by rounding: with hPerPage 0.5, x = 0.7 gives 1.4, so page 1. The
                // clamp stops overshoot past 0 or 1 from giving an index outside the range.
                h = Mathf.RoundToInt(normalizedPos.x / hPerPage);
                h = Mathf.Clamp(h, 0, horizontalPages - 1);
                hIndex = h;
            }

            // 縦方向のページ更新
            if (vertical == true && verticalPages > 0)
            {
                v = Mathf.RoundToInt(this.normalizedPosition.y / vPerPage);
                v = Mathf.Clamp(v, 0, verticalPages - 1);
                vIndex = v;
            }

            // ページ更新通知
            onUpdateSelect.Invoke(hIndex, vIndex);
        }

        /// <summary>
        /// 現在選択中のインデックスから目標となるスクロールバーの位置を算出
        /// </summary>
        /// <returns></returns>
        private Vector2 GetSnapPosition()
        {
            // A disabled axis, or one with a single page, keeps its current position, so snapping
            // never moves it.
            return new Vector2(
                horizontal && horizontalPages > 1 ? hIndex * hPerPage : normalizedPosition.x,
                vertical   && verticalPages   > 1 ? vIndex * vPerPage : normalizedPosition.y
            );
        }
    }
}

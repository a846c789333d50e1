/*
 * Scrolls a block of text from below the overlay up past its top, then closes the popup.
 * SetContents has to be called before Open: it places the text below the visible area and stores
 * in targetPosY the height the text must reach. Open then starts a coroutine that moves the text
 * upward every frame until that height is passed. While the pointer is held down, the scroll runs
 * three times as fast.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// 下から上に流れるメッセージ管理
    /// </summary>
	public class PopUpScrollMessageViewManager : PopUpViewManager
	{
        #region Inspector
        /// <summary>
        /// Multiplied by 100 units per second in Move; Open raises any value below 1 to 1.
        /// </summary>
        [SerializeField]
        private float scrollSpeed;
        [SerializeField]
        private Text text;
        #endregion

        /// <summary>
        /// 流れるメッセージを設定する
        /// </summary>
        /// <param name="contents">メッセージの本文</param>
        public void SetContents(string contents)
        {
            // The object is activated temporarily so the text layout can be measured, then put
            // back to its previous active state.
            bool isActive = gameObject.activeSelf;

            gameObject.SetActive(true);

            text.text = contents;

            float overlayHeight = OverlayManager.Instance.height;
            // Example: an overlay 1000 high gives a margin of 200, so the text starts 1200 below
            // its current position. With a preferred height of 500, targetPosY ends 500 + 1000 +
            // 400 = 1900 above that start.
            float margin = overlayHeight * 0.2f;

            var textRect = text.GetComponent<RectTransform>();
            textRect.anchoredPosition = new Vector2(textRect.anchoredPosition.x, textRect.anchoredPosition.y - overlayHeight - margin);
            var scrollDistance = LayoutUtility.GetPreferredHeight(textRect);
            targetPosY = textRect.anchoredPosition.y + scrollDistance + overlayHeight + (margin * 2);

            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// 流れるメッセージを表示する
        /// </summary>
        public override void Open()
        {
            // Replaces the base Open completely, so no open sound effect is played here; only
            // activation and onOpen are kept.
            if (scrollSpeed < 1.0f)
            {
                scrollSpeed = 1.0f;
            }

            gameObject.SetActive(true);
            onOpen.Invoke();

            // targetPosY comes from SetContents; if SetContents was never called, the field is
            // still 0.
            StartCoroutine(Move(targetPosY, scrollSpeed));
        }

        /// <summary>
        /// 流れるメッセージの挙動
        /// </summary>
        /// <param name="targetPosY">移動先の座標</param>
        /// <param name="speed">移動速度</param>
        private IEnumerator Move(float targetPosY, float speed)
        {
            var textRect = text.GetComponent<RectTransform>();

            // Stops once the position reaches or passes the target; the last step may overshoot
            // it.
            while (targetPosY > textRect.anchoredPosition.y)
            {
                // Example: speed 2 at 60 frames per second moves about 2 × 100 / 60 ≈ 3.3 units
                // per frame, or 10 while the pointer is held.
                textRect.anchoredPosition += Vector2.up * speed * Time.deltaTime * (isHighSpeed ? 3.0f : 1.0f) * 100;
                yield return null;
            }

            // Uses the base Close, which destroys this object, so the coroutine ends with it.
            Close();
        }

        /// <summary>
        /// 流れるメッセージを閉じる
        /// </summary>
        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// イベントトリガーで呼び出し、ボタン（というかScrollMessageViewer）を離した時に通常の速さに戻す
        /// </summary>
        public void OnPointerUp()
        {
            isHighSpeed = false;
        }

        /// <summary>
        /// イベントトリガーで呼び出し、ボタンクリック時した時に早く流れるようにする
        /// </summary>
        public void OnPointerDown()
        {
            // Move reads isHighSpeed every frame, so the change applies from the next step.
            isHighSpeed = true;
        }

        private bool isHighSpeed;
        private float targetPosY;
	}
}

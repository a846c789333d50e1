/*
 * Page indicator with two images: onImage is enabled when its page is current, offImage otherwise;
 * after any call exactly one of them is enabled.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// スクロールビュー要素のマーキング
    /// （マーキングを表示するオブジェクトにアタッチして使用する）
    /// </summary>
    public class ScrollPositionMarker : MonoBehaviour
    {
        #region Inspector
        [SerializeField]
        private Image onImage;

        [SerializeField]
        private Image offImage;
        #endregion

        /// <summary>
        /// Starts in the off state, so only the marker the manager picks is lit.
        /// </summary>
        private void Awake()
        {
            Off();
        }

        /// <summary>
        /// 要素が表示されている時のマーキング
        /// </summary>
        public void On()
        {
            onImage.enabled = true;
            offImage.enabled = false;
        }
        /// <summary>
        /// 要素が表示されていない時のマーキング
        /// </summary>
        public void Off()
        {
            onImage.enabled = false;
            offImage.enabled = true;
        }
    }
}

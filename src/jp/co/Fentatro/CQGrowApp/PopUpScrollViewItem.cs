/*
 * Holds one scroll page's close button, which PopUpScrollViewManager shows or hides for each page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// ポップアップのスクロールビューの各要素
    /// </summary>
    public class PopUpScrollViewItem : MonoBehaviour
    {
        public Button closeButton;
    }
}

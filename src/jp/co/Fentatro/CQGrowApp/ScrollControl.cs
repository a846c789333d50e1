/*
 * Drives the previous and next buttons of a horizontal SnapScrollRect. Whether each button can be
 * pressed follows isScrollablePrev and isScrollableNext, set in Start and refreshed on every
 * OnUpdateSelect event. A press disables its own button while the scroll moves, and the next
 * selection update enables it again if further scrolling is possible.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// ポップアップのスクロールビュー操作キー管理
    /// </summary>
	public class ScrollControl : MonoBehaviour
	{
        #region Inspector
        [SerializeField]
        private SnapScrollRect scroll;
        [SerializeField]
        private GameObject prevControl;
        [SerializeField]
        private GameObject nextControl;
        #endregion

        private void Start()
        {
            prevControl.GetComponent<Button>().interactable = scroll.isScrollablePrev();
            nextControl.GetComponent<Button>().interactable = scroll.isScrollableNext();

            scroll.OnUpdateSelect.AddListener((hIndex, vIndex) =>
            {
                prevControl.GetComponent<Button>().interactable = scroll.isScrollablePrev();
                nextControl.GetComponent<Button>().interactable = scroll.isScrollableNext();
            });
        }

        public void OnPrev()
        {
            // Logs the index it expects to reach; hIndex itself is not changed here.
            Debug.Log("Scroll OnPrev : " + (scroll.hIndex - 1));
            
            // Disabled first so repeated presses are ignored; if ScrollHorizontal returns false,
            // no move started and the button is enabled again at once.
            prevControl.GetComponent<Button>().interactable = false;
            if (!scroll.ScrollHorizontal(false))
            {
                prevControl.GetComponent<Button>().interactable = true;
            }
        }
        public void OnNext()
        {
            Debug.Log("Scroll OnNext : " + (scroll.hIndex + 1));

            // Same guard as OnPrev, for the forward direction.
            nextControl.GetComponent<Button>().interactable = false;
            if (!scroll.ScrollHorizontal(true))
            {
                nextControl.GetComponent<Button>().interactable = true;
            }

        }
	}
}

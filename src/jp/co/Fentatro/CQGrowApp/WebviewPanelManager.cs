/*
 * Popup that shows a native web view between its header and footer, loading url on Start, and
 * destroys itself when closed.
 */
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp
{
    public class WebviewPanelManager : PopUpViewManager
    {
        [SerializeField]
        private GameObject header;

        [SerializeField]
        private GameObject footer;

        public string url;

        private WebViewObject _webViewObject;

        void Awake()
        {
            _webViewObject = this.GetComponent<WebViewObject>();
            // Messages from the page are only logged.
            _webViewObject.Init((msg) =>
                {
                    Debug.Log(msg);
                });
        }

        void Start()
        {
            Canvas canvas = this.gameObject.GetComponentInParent<Canvas>();

            Rect headerRect = header.GetComponent<RectTransform>().rect;
            // RectTransform height is in canvas units; scaleFactor converts it to pixels, rounded
            // up so the margin is never short, e.g. 88 at 1.5 gives 132.
            int headerHeight = Mathf.CeilToInt(headerRect.height * canvas.scaleFactor);


            int footerHeight = 0;

            // An inactive footer reserves no space.
            if (footer.activeSelf == true)
            {
                var fRect = footer.GetComponent<RectTransform>().rect;
                footerHeight = Mathf.CeilToInt(fRect.height * canvas.scaleFactor);
            }

            _webViewObject.LoadURL(url);

            _webViewObject.SetMargins(0, headerHeight, 0, footerHeight);
            _webViewObject.SetVisibility(true);
        }

        public void OnCloseClick()
        {
            Close();

            // The panel's object is destroyed after Close, so it is not reused.
            Destroy(this.gameObject);
        }
    }
}

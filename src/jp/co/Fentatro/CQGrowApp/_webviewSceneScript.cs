/*
 * Opens the web view panel as an overlay and points it at a fixed page.
 */
using UnityEngine;
using jp.co.Fentatro.CQGrowApp;

namespace jp.co.Fentatro.CQGrowApp
{
    public class _webviewSceneScript : MonoBehaviour
    {
        [SerializeField]
        GameObject webveiwPanel;

        void OnClickWebview()
        {
			var item = Common.SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(webveiwPanel);
			WebviewPanelManager webviewPanelManager = item.gameObject.GetComponent<WebviewPanelManager>();
            // Set right after AddItem so the panel's Start has it when loading.
            webviewPanelManager.url = "http://webview-sample.example/index.html";
            webviewPanelManager.Open();
        }
    }
}

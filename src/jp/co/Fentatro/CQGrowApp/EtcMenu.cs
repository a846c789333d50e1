/*
 * A pop-up menu that opens itself on Start and fills its button labels from the language master
 * data. It hides the license button when the "license_android" text is empty. Each public Open
 * method logs a tracking event first. It then either shows a prefab through OverlayManager, opens
 * a web view panel, or hands the request to ReviewManager.
 */
using UnityEngine;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp
{
	public class EtcMenu : PopUpViewManager
	{
		[SerializeField]
		private WebviewPanelManager recommendAppsWebViewPanel;

		[SerializeField]
		private GameObject help;

		[SerializeField]
		private GameObject termOfService;

		[SerializeField]
		private GameObject license;

		[SerializeField]
		private Text recommendAppButtonLabel;

		[SerializeField]
		private Text helpButtonLabel;

		[SerializeField]
		private Text reviewButtonLabel;

		[SerializeField]
		private Text termOfServiceButtonLabel;

		[SerializeField]
		private GameObject licenseButton;

		/// <summary>
		/// Labels are cleared in Awake so no placeholder text shows before Start sets the localized
		/// strings.
		/// </summary>
		void Awake()
		{
			recommendAppButtonLabel.text = string.Empty;
			helpButtonLabel.text = string.Empty;
			reviewButtonLabel.text = string.Empty;
			termOfServiceButtonLabel.text = string.Empty;
		}

		void Start()
		{
			this.Open();

			var language = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
			recommendAppButtonLabel.text = language.getText("recommend_app_button");
			helpButtonLabel.text = language.getText("help_button");
			reviewButtonLabel.text = language.getText("review_button");
			termOfServiceButtonLabel.text = language.getText("term_of_service_button");

			bool result = false;
			// The license button depends on the same "license_android" key that License displays,
			// so a missing or empty entry keeps the button hidden.
			string contents = SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("license_android");
			result = !string.IsNullOrEmpty (contents);

			if (!result) {
				licenseButton.SetActive (false);
			}
		}

		public void OpenRecommendApps()
		{
			//Google Analytics用のログ埋め込み
			SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("menu", "osusume", "button");

			// The copy returned by AddItem is configured, not the serialized panel: its url is set
			// from the game system data before Open is called.
			var panel = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(recommendAppsWebViewPanel.gameObject).GetComponent<WebviewPanelManager>();

			string url = SingletonMonoBehaviour<MasterDataManager>.Instance.GameSystem.recommendAppsUrl;
			panel.url = url;
			panel.Open ();
		}

		public void OpenHelp()
		{
			//Google Analytics用のログ埋め込み
			SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("menu", "help", "button");

			SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(help);
		}

		public void OpenReview()
		{
			//Google Analytics用のログ埋め込み
			SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("menu", "review", "button");

			SingletonMonoBehaviour<ReviewManager>.Instance.ReviewDone(false);
		}

		public void OpenTermOfService()
		{
			//Google Analytics用のログ埋め込み
			SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("menu", "kiyaku", "button");

			SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(this.termOfService);
		}

		public void OpenLicense()
		{
			//Google Analytics用のログ埋め込み
			SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("menu", "license", "button");

			SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(this.license);
		}
	}
}

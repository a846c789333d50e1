/*
 * Shows a video-ad offer pop-up and fills its three labels from the language master in Start,
 * after Awake blanks them. Pressing play closes the pop-up, sends a Google Analytics event and
 * asks AdsManager to play the ad that matches timing. Cancel only plays the close tween, and Close
 * runs later when TweenerFinished is called.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp{
	public class AdsPanelManager : PopUpViewManager {
		[SerializeField]
		private UnityEngine.UI.TweenMain CloseTweener;
		[SerializeField]
		private Text infomation;
		[SerializeField]
		private Text caution;
		[SerializeField]
		private Text closeButtonText;

		/// <summary>
		/// Set before the panel is used; any value other than LargeExpItemZero takes the
		/// SmallExpItemZero branch.
		/// </summary>
		public AdTiming timing;

		public enum AdTiming{
			LargeExpItemZero,
			SmallExpItemZero
		}

		private void Awake () {
			this.infomation.text = string.Empty;
			this.caution.text = string.Empty;
			this.closeButtonText.text = string.Empty;
		}

		public void Start(){
			// 言語マスターの取得
			var _language = MasterDataManager.Instance.Language;

			// 初期化時に、文章を言語マスターから取得した文章と差し替え
			this.infomation.text = _language.getText("movie_ad_infomation");
			this.caution.text = _language.getText("movie_ad_caution");
			this.closeButtonText.text = _language.getText("close_button_name");
		}

		public void OnClickPlay(){
			this.Close ();

			// The two branches differ only in the analytics category they send and which
			// AdsManager play method they call.
			if( this.timing == AdTiming.LargeExpItemZero ){
				// 広告ボタン押下（クリック）時のGoogle Analyticsイベント送信
				CGoogleAnalytics.Instance.Tracking("out","vide_ad","button",0);
				// 動画広告再生
				SingletonMonoBehaviour<AdsManager>.Instance.LargeExpItemZeroMovieAdPlay();
			}
			else{
				// 広告ボタン押下（クリック）時のGoogle Analyticsイベント送信
				CGoogleAnalytics.Instance.Tracking("main_a","vide_ad","button",0);
				// 動画広告再生
				SingletonMonoBehaviour<AdsManager>.Instance.SmallExpItemZeroMovieAdPlay();
			}
		}

		public void OnClickCancel () {
			CloseTweener.PlayForward ();
		}

		public void TweenerFinished() {
			Close ();
		}

		public override void Close () {
			base.Close ();
		}
	}
}

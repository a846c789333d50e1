/*
 * Store panel that shows the coin balance and a use button. Start takes the first Soomla
 * currency's id, localizes the labels, subscribes to balance changes so the count redraws, and
 * draws it once. The use button checks for a positive balance, then closes the panel and calls
 * StartBonus(true). Close removes the subscription before the base close.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;
using Soomla;
using Soomla.Store;

namespace jp.co.Fentatro.CQGrowApp{
	public class StorePanelManager : PopUpViewManager {
		[SerializeField]
		private UnityEngine.UI.TweenMain CloseTweener;
		[SerializeField]
		private UnityEngine.UI.Text MyCoin;
		[SerializeField]
		private Button UseButton;
		[SerializeField]
		private Text Description;

		private string _cItemId;
		/// <summary>
		/// Kept in a field so Close can remove the same delegate that Start added; a new lambda
		/// would not match it.
		/// </summary>
		System.Action<VirtualCurrency, int, int> onCurrencyBalanceChanged;

		// Use this for initialization
		void Awake () {
			// 各ボタンの示す文字列をいったん初期化
			UseButton.GetComponentInChildren<Text> ().text = string.Empty;
			Description.text = string.Empty;
			MyCoin.text = string.Empty;

		}

		public void Start(){
			// 仮想SNSコインのIDを保持
			this._cItemId = StoreInfo.Currencies[0].ItemId;
			Debug.Log(this._cItemId);

			// 言語マスターの取得
			var _language = Common.MasterDataManager.Instance.Language;

			// 「使用ボタン」の名称を各言語に沿った状態に切り替え
			UseButton.GetComponentInChildren<Text> ().text = _language.getText("use_item_button_name");

			// ビハインド画面用の説明文を各言語に沿った状態に切り替え
			Description.text = _language.getText("item_description");

			this.onCurrencyBalanceChanged = delegate(VirtualCurrency vc, int balance, int amountAdded) {
				this.SetItemBalance();
			};
			StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;

			this.SetItemBalance();
		}

		private void SetItemBalance(){
			// 言語マスターの取得
			var _language = MasterDataManager.Instance.Language;

			// 所持しているコインの表記変更
			string _description = _language.getText( "possession_item_display_format" );
			// The balance fills the format's {0} slot; for example, a format "x{0}" with a balance
			// of 5 shows "x5".
			string _priceFormat = string.Format(_description,StoreInventory.GetItemBalance(this._cItemId));
			MyCoin.text = _priceFormat;
		}

		public void OnClickItemUse () {
			// ボーナスステージ発生アイテムを使ったのであれば...
			if (StoreInventory.GetItemBalance (this._cItemId) > 0) {
				CGoogleAnalytics.Instance.Tracking("shop","use","button",0);

				// 自身を閉じて
				Close ();
			
				// Close runs first, so the balance listener is already removed when the bonus
				// starts.
				SingletonMonoBehaviour<InGameSceneManager>.Instance.StartBonus (true);
			}
		}

		public void OnClickClose () {
			CloseTweener.PlayForward ();
		}

		public void TweenerFinished() {
			Close ();
		}

		public override void Close () {
			StoreEvents.OnCurrencyBalanceChanged -= onCurrencyBalanceChanged;
			base.Close ();
		}
	}
}

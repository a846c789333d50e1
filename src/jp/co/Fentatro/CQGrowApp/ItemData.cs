/*
 * Shows one store pack. Start finds the Soomla currency pack whose ItemId matches the serialized
 * ItemId, then fills the description, the buy button label and a price line built from the
 * language master's format. The buy click sends an analytics event and asks StoreInventory to buy
 * that pack.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;
using Soomla;
using Soomla.Store;

namespace jp.co.Fentatro.CQGrowApp {
	public class ItemData : MonoBehaviour {

		[SerializeField]
		private Text ItemDescription;		// 商品説明
		[SerializeField]
		private Text ItemPrice;				// 商品価格
		[SerializeField]
		private int ItemNo;					// 商品に表示うる通し番号(値は任意)
		[SerializeField]
		private Button BuyButton;           // 商品購入ボタン

		[SerializeField]
		private string ItemName;			// 商品名
		[SerializeField]
		private string ItemId;				// 商品ID
		private VirtualCurrencyPack _pack;	// 仮想通貨パック
		

		// Use this for initialization
		private void Awake () {	
			// コンポーネントが外部から正常に読み込まれているかチェック
			BuyButton.GetComponentInChildren<Text> ().text = string.Empty;
			ItemPrice.text = string.Empty;
		}

		private void Start(){
			// リストから該当する商品データを検索して取得
			foreach (var pack in StoreInfo.CurrencyPacks) {
				// The search stops at the first match; if nothing matches, _pack stays null.
				if( pack.ItemId == this.ItemId ){
					this._pack = pack;
					break;
				}
			}


			// 比較対象となる商品説明文の取得
			if( this.ItemDescription != null ){
				this.ItemDescription.text = this._pack.Description;
			}

			// アプリの価格情報を取得
			string _appPrice = ((PurchaseWithMarket)this._pack.PurchaseType).MarketItem.MarketPriceAndCurrency;
			// An empty market price string falls back to the pack's stored Price formatted with
			// "000". For example, 120 gives "120" and 12 gives "012".
			if (string.IsNullOrEmpty(_appPrice))
			{
				// 商品情報を正常に取得できていない場合は、該当商品のデフォルト保持価格を表示する
				_appPrice = ((PurchaseWithMarket)this._pack.PurchaseType).MarketItem.Price.ToString("000");
			}

			// 言語マスターの取得
			var _language = Common.MasterDataManager.Instance.Language;

  			// 「購入する」ボタンの名称をマスターから取り出し
			BuyButton.GetComponentInChildren<Text> ().text = _language.getText( "buy_button_name" );
			// 商品説明文をマスターから取り出し
			string _description = _language.getText( "item_price_display_format" );
			// 表記文言決定
			string _priceFormat = string.Format(_description,this._pack.CurrencyAmount,_appPrice);
			// 表示文刷新
			ItemPrice.text = _priceFormat;
		}
	
		public void OnClickBuy () {
			
			// Any exception from the analytics call or the purchase is logged with a SOOMLA/UNITY
			// prefix and not rethrown.
			try {
				Debug.Log("@@@@@@@@@@@ "+this._pack.ItemId);
				// 購入ボタン押下（クリック）時のGoogle Analyticsイベント送信
				CGoogleAnalytics.Instance.Tracking("shop",this.ItemName,"button",0);
				// アイテム購入
				StoreInventory.BuyItem( this._pack.ItemId );
			} catch (System.Exception e) {
				Debug.LogError ("SOOMLA/UNITY " + e.Message);
				return;
			}
		}
	}
}

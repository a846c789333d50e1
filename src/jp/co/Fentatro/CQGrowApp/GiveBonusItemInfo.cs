/*
 * A bonus pop-up that, on Start, shows a share or review message and gives one unit of the
 * currency pack whose id matches oneItemPackItemId. It then displays the balance of the first
 * store currency. It subscribes to currency balance changes to refresh that display and
 * unsubscribes in Close.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;
using Soomla.Store;

namespace jp.co.Fentatro.CQGrowApp
{
	public class GiveBonusItemInfo : PopUpViewManager
	{

		[SerializeField]
		private Text infomation;

		[SerializeField]
		private Text MyCoin;

		[SerializeField]
		private string oneItemPackItemId ;

		[SerializeField]
		private MessageType messageType;

		private System.Action<VirtualCurrency, int, int> onCurrencyBalanceChanged;

		private enum MessageType
		{
			Share,
			Review,
		}

		void Awake()
		{
			infomation.text = string.Empty;
			MyCoin.text = string.Empty;
		}

		void Start()
		{
			var language = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;

			// Any value other than Share, i.e. Review, uses the review text.
			if ( messageType == MessageType.Share)
			{
				infomation.text = language.getText("share_bonus_item_infomation");
			}
			else
			{
				infomation.text = language.getText ("review_bonus_item_infomation");
			}
			// CoinPacksはSTORE共通なので、個別に作っても良い。
			// こうしておけば、共通登録している１コインパックでいろんなところから使える。
			foreach (VirtualCurrencyPack vpack in StoreInfo.CurrencyPacks) {
				// If no pack matches, nothing is given, but the balance is still shown.
				if (vpack.ItemId == oneItemPackItemId ) {
					vpack.Give(1);	// 1個あたえる
					break;
				}
			}

			// handler登録
			this.onCurrencyBalanceChanged = delegate(VirtualCurrency vc, int balance, int amountAdded) {
				SetItemBalance();
			};
			StoreEvents.OnCurrencyBalanceChanged += this.onCurrencyBalanceChanged;

			// アイテム数表示
			SetItemBalance();
		}

		void SetItemBalance()
		{
			var language = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
			string currencyItemId =  StoreInfo.Currencies[0].ItemId;	// お金その１を表示
			string format = language.getText ("possession_item_display_format");
			string str = string.Format (format, StoreInventory.GetItemBalance (currencyItemId));
			MyCoin.text = str;
		}

		public override void Close()
		{
			// handler解除
			StoreEvents.OnCurrencyBalanceChanged -= this.onCurrencyBalanceChanged;
			base.Close();
		}
	}
}

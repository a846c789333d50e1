/*
 * Sets up the store with its asset set, caches the first currency's item id and shows that
 * currency's balance every frame; buttons spend one unit when the bonus item is affordable or open
 * the store overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp;
using jp.co.Fentatro.CQGrowApp.Common;
using Soomla;
using Soomla.Store;

namespace jp.co.Fentatro.CQGrowApp
{
    public class _soomlaSceneScript : MonoBehaviour
    {
        [SerializeField]
        private Text Coins;

        [SerializeField]
        GameObject view;

        [SerializeField]
        Canvas canvas;

        string _cItemId;

        void Start()
        {
            SoomlaStore.Initialize(new SoomlaAssets());

            // 通貨種別が0あることを確認する
            Debug.Log("@@@@@ " + StoreInfo.Currencies.Count);

            // Index 0 requires at least one currency, or these lines throw.
            Debug.Log("@@@@@ " + ((VirtualCurrency)StoreInfo.Currencies[0]).ItemId);

            Debug.Log("@@@@@ " + (StoreInfo.Currencies[0]).ID);

            _cItemId = ((VirtualCurrency)StoreInfo.Currencies[0]).ItemId;
        }

        void Update()
        {
            // The format swaps its arguments so the balance comes first, e.g. 120 and Coins give
            // "120 Coins".
            string text = string.Format("{1} {0}", StoreInfo.Currencies[0].Name, StoreInventory.GetItemBalance(_cItemId));
            Coins.text = text;
        }

        public void ExecBonus()
        {
            string ItemId = StoreInfo.VirtualItems["bonus"].ItemId;

            // Affordability is checked for the bonus item, and the spend is one unit of the cached
            // currency.
            if (StoreInventory.CanAfford(ItemId))
            {
                Debug.Log("@@@@@@@ Can Afford !!");
                StoreInventory.TakeItem(_cItemId, 1);
            }
            else
            {
                Debug.Log("@@@@@@@ コインが足りません !!");
            }
        }

        public void ExecStore()
        {
			var item = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(view);

			//ボタンの諸設定
			var buttonManager = item.GetComponent<StorePanelManager>();

            buttonManager.Open();
        }
    }
}

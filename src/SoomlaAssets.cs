using UnityEngine;
using Soomla.Store;
using System.Collections.Generic;


/// <summary>
/// Defines the whole store catalog: one currency, three packs that grant it, and one good bought
/// with it.
/// </summary>
public class SoomlaAssets : IStoreAssets {
	public const string CURRENCY_COINS_ITEM_ID = "currency_coins";
	public const string BUY_OF_COIN_120_ITEM_ID = "buy_of_coin_120";
	/// <summary>
	/// Product ids must match the ids registered in the app markets, or market purchases will not
	/// resolve.
	/// </summary>
	public const string BUY_OF_COIN_120_PRODUCT_ID = "net.hello.voxel.chi.pid01";
	public const string BUY_OF_COIN_480_ITEM_ID = "buy_of_coin_480";
	public const string BUY_OF_COIN_480_PRODUCT_ID = "net.hello.voxel.chi.pid02";
	public const string BUY_OF_COIN_2400_ITEM_ID = "buy_of_coin_2400";
	public const string BUY_OF_COIN_2400_PRODUCT_ID = "net.hello.voxel.chi.pid03";

	/// <summary>
	/// Must equal the item id given to BONUS and is the id listed in GENERAL_CATEGORY.
	/// </summary>
	public const string BONUS_ITEM_ID = "bonus";


	/** Virtual Currencies **/
	public static VirtualCurrency CURRENCY_COINS = new VirtualCurrency(
		"Coins",                            // name
		"",                                 // description
		CURRENCY_COINS_ITEM_ID              // item id
		);

	/** Virtual Currency Packs **/
	public static VirtualCurrencyPack BUY_OF_COIN_120 = new VirtualCurrencyPack(
		"ボーナスステージ発生×1",                                            // name
		"ボーナスステージが１回発生します",            // description
		"buy_of_coin_120",                                   // item id
		1,                                         // number of currencies in the pack
		CURRENCY_COINS_ITEM_ID,                    // the currency associated with this pack
		new PurchaseWithMarket(BUY_OF_COIN_120_PRODUCT_ID, 120)
		);

	/** Virtual Currency Packs **/
	public static VirtualCurrencyPack BUY_OF_COIN_480 = new VirtualCurrencyPack(
		"ボーナスステージ発生×5",                                        // name
		"ボーナスステージが5回発生します",       // description
		"buy_of_coin_480",                               // item id
		5,                                              // number of currencies in the pack
		CURRENCY_COINS_ITEM_ID,                    		 // the currency associated with this pack
		new PurchaseWithMarket(BUY_OF_COIN_480_PRODUCT_ID, 480)
		);

	/// <summary>
	/// Each pack's amount is the number of bonus stages it grants: 1, 5 or 30 currency units for a
	/// market price of 120, 480 or 2400.
	/// </summary>
	public static VirtualCurrencyPack BUY_OF_COIN_2400 = new VirtualCurrencyPack(
		"ボーナスステージ発生×30",                                        // name
		"ボーナスステージが30回発生します",       // description
		"buy_of_coin_2400",                               // item id
		30,                                              // number of currencies in the pack
		CURRENCY_COINS_ITEM_ID,                    		 // the currency associated with this pack
		new PurchaseWithMarket(BUY_OF_COIN_2400_PRODUCT_ID, 2400)
		);

	/** Virtual Goods **/
	public static VirtualGood BONUS = new EquippableVG(
		EquippableVG.EquippingModel.LOCAL,
		"ボーナス発生",                                                    // name
		"ボーナスを開始します",                           // description
		"bonus",                                        // item id
		new PurchaseWithVirtualItem(CURRENCY_COINS_ITEM_ID, 1)     // the way this virtual good is purchased
		);


	/** Virtual Categories **/
	public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
		"General", new List<string> { BONUS_ITEM_ID }
		);


	/// <summary>
	/// Soomla compares this number to decide when stored asset metadata needs rebuilding, so raise
	/// it whenever the catalog changes.
	/// </summary>
	public int GetVersion() {
		return 0;
	}

	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{CURRENCY_COINS};
	}

	public VirtualCurrencyPack[] GetCurrencyPacks() {
		// ItemData looks packs up by id, so any pack placed in a shop slot must be listed here.
		return new VirtualCurrencyPack[] { BUY_OF_COIN_120, BUY_OF_COIN_480, BUY_OF_COIN_2400 };
	}

	public VirtualGood[] GetGoods() {
		return new VirtualGood[]{BONUS};
	}

	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{GENERAL_CATEGORY};
	}
}

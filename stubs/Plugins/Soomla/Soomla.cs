// Stand-in for the Soomla billing SDK: store info from IStoreAssets, balances kept in PlayerPrefs, virtual purchases; market purchases answer unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla {
	public abstract class SoomlaEntity {
		public string Name;
		public string Description;
		public string ID;

		protected SoomlaEntity(string name, string description, string id) {
			Name = name;
			Description = description;
			ID = id;
		}
	}
}

namespace Soomla.Store {
	public interface IStoreAssets {
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualGood[] GetGoods();
		VirtualCategory[] GetCategories();
	}

	public abstract class PurchaseType { }

	public class MarketItem {
		public string ProductId;
		public double Price;
		// Filled from the market's product details; the stand-in market sends none, so it stays empty.
		public string MarketPriceAndCurrency = "";

		public MarketItem(string productId, double price) {
			ProductId = productId;
			Price = price;
		}
	}

	public class PurchaseWithMarket : PurchaseType {
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price) {
			MarketItem = new MarketItem(productId, price);
		}
	}

	public class PurchaseWithVirtualItem : PurchaseType {
		public string TargetItemId;
		public int Amount;

		public PurchaseWithVirtualItem(string targetItemId, int amount) {
			TargetItemId = targetItemId;
			Amount = amount;
		}
	}

	public abstract class VirtualItem : Soomla.SoomlaEntity {
		protected VirtualItem(string name, string description, string itemId) : base(name, description, itemId) { }

		public string ItemId { get { return ID; } }

		internal int GetBalance() {
			// In this stub, balances are kept in plain PlayerPrefs under soomla.balance.<id>,
			// unlike the real Soomla, which keeps them in its own encrypted storage.
			return PlayerPrefs.GetInt(StoreInventory.BalanceKey(ItemId), 0);
		}

		public virtual void Give(int amount) {
			SetBalance(GetBalance() + amount);
		}

		internal virtual void Take(int amount) {
			SetBalance(Math.Max(0, GetBalance() - amount));
		}

		protected void SetBalance(int balance) {
			int old = GetBalance();
			PlayerPrefs.SetInt(StoreInventory.BalanceKey(ItemId), balance);
			PlayerPrefs.Save();
			EngineHost.Report("Soomla", "balance " + ItemId + " = " + balance);
			// Only currencies raise a balance event in this stub, whereas the real SDK also raises
			// OnGoodBalanceChanged for goods.
			if (this is VirtualCurrency && balance != old) {
				StoreEvents.RaiseCurrencyBalanceChanged((VirtualCurrency)this, balance, balance - old);
			}
		}
	}

	public class VirtualCurrency : VirtualItem {
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public abstract class PurchasableVirtualItem : VirtualItem {
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId) {
			PurchaseType = purchaseType;
		}
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem {
		public int CurrencyAmount;
		public string CurrencyItemID;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount,
			string currencyItemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) {
			CurrencyAmount = currencyAmount;
			CurrencyItemID = currencyItemId;
		}

		// A pack has no balance of its own: giving it gives its currency.
		public override void Give(int amount) {
			StoreInventory.Find(CurrencyItemID).Give(amount * CurrencyAmount);
		}

		internal override void Take(int amount) {
			StoreInventory.Find(CurrencyItemID).Take(amount * CurrencyAmount);
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem {
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	// A lifetime good: owned once (balance at most 1).
	public class EquippableVG : VirtualGood {
		public enum EquippingModel { LOCAL, CATEGORY, GLOBAL }

		public EquippableVG(EquippingModel equippingModel, string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }

		public override void Give(int amount) {
			SetBalance(Math.Min(1, GetBalance() + amount));
		}
	}

	public class VirtualCategory {
		public string Name;
		public List<string> GoodItemIds;

		public VirtualCategory(string name, List<string> goodItemIds) {
			Name = name;
			GoodItemIds = goodItemIds;
		}
	}

	public static class StoreInfo {
		public static List<VirtualCurrency> Currencies = new List<VirtualCurrency>();
		public static List<VirtualCurrencyPack> CurrencyPacks = new List<VirtualCurrencyPack>();
		public static Dictionary<string, VirtualItem> VirtualItems = new Dictionary<string, VirtualItem>();

		internal static void SetStoreAssets(IStoreAssets assets) {
			Currencies = new List<VirtualCurrency>(assets.GetCurrencies());
			CurrencyPacks = new List<VirtualCurrencyPack>(assets.GetCurrencyPacks());
			VirtualItems = new Dictionary<string, VirtualItem>();
			foreach (var c in Currencies) VirtualItems[c.ItemId] = c;
			foreach (var p in CurrencyPacks) VirtualItems[p.ItemId] = p;
			foreach (var g in assets.GetGoods()) VirtualItems[g.ItemId] = g;
		}
	}

	public static class StoreEvents {
		public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;

		internal static void RaiseCurrencyBalanceChanged(VirtualCurrency currency, int balance, int amountAdded) {
			var handler = OnCurrencyBalanceChanged;
			if (handler != null) handler(currency, balance, amountAdded);
		}
	}

	public static class SoomlaStore {
		// Test hook: a market purchase succeeds (and grants its item) only while a test sets this.
		public static bool TestMarketPurchaseSucceeds = false;

		public static bool Initialize(IStoreAssets storeAssets) {
			StoreInfo.SetStoreAssets(storeAssets);
			EngineHost.Report("Soomla", "Initialize " + storeAssets.GetType().Name + " v" + storeAssets.GetVersion() + ": "
				+ StoreInfo.Currencies.Count + " currencies, " + StoreInfo.CurrencyPacks.Count + " packs, " + storeAssets.GetGoods().Length + " goods");
			return true;
		}
	}

	public static class StoreInventory {
		internal static string BalanceKey(string itemId) {
			return "soomla.balance." + itemId;
		}

		internal static VirtualItem Find(string itemId) {
			VirtualItem item;
			if (itemId == null || !StoreInfo.VirtualItems.TryGetValue(itemId, out item)) {
				// A null or unknown id throws KeyNotFoundException in this stub, where the real
				// StoreInventory throws VirtualItemNotFoundException, so the message only carries
				// that name.
				throw new KeyNotFoundException("VirtualItemNotFoundException: no virtual item with id " + itemId);
			}
			return item;
		}

		static PurchaseType PurchaseOf(string itemId) {
			var item = Find(itemId) as PurchasableVirtualItem;
			if (item == null) throw new InvalidOperationException("item " + itemId + " is not purchasable");
			return item.PurchaseType;
		}

		public static void BuyItem(string itemId) {
			var item = Find(itemId);
			var purchase = PurchaseOf(itemId);
			var market = purchase as PurchaseWithMarket;
			if (market != null) {
				// This stub settles a market purchase at once from the test flag, with no billing
				// flow and no purchase events, unlike the real SDK, which goes through the store's
				// asynchronous billing and raises market purchase events.
				bool paid = SoomlaStore.TestMarketPurchaseSucceeds;
				EngineHost.Report("Soomla", "market purchase " + market.MarketItem.ProductId + " (" + itemId + ", price "
					+ market.MarketItem.Price + "): " + (paid ? "paid" : "unpaid"));
				if (paid) item.Give(1);
				return;
			}
			var virt = (PurchaseWithVirtualItem)purchase;
			var target = Find(virt.TargetItemId);
			if (target.GetBalance() < virt.Amount) {
				// When funds are short, this stub throws InvalidOperationException, whereas the
				// real Soomla throws InsufficientFundsException.
				throw new InvalidOperationException("InsufficientFundsException: " + itemId + " needs " + virt.Amount + " " + virt.TargetItemId);
			}
			EngineHost.Report("Soomla", "buy " + itemId + " for " + virt.Amount + " " + virt.TargetItemId);
			target.Take(virt.Amount);
			item.Give(1);
		}

		public static bool CanAfford(string itemId) {
			var virt = PurchaseOf(itemId) as PurchaseWithVirtualItem;
			return virt == null || GetItemBalance(virt.TargetItemId) >= virt.Amount;
		}

		public static int GetItemBalance(string itemId) {
			return Find(itemId).GetBalance();
		}

		public static void TakeItem(string itemId, int amount) {
			Find(itemId).Take(amount);
		}
	}
}

// Stand-in for the Soomla store (Soomla, Soomla.Store) and the Google Play billing behind it. Items come from the
// game's IStoreAssets. Billing answers unpaid: a purchase raises OnMarketPurchaseStarted then
// OnMarketPurchaseCancelled. Only a test's own call to Billing.SetNextPurchasePaid makes the next one paid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soomla
{
    public static class SoomlaUtils
    {
        public static void LogError(string tag, string message) { Console.Error.WriteLine(tag + " " + message); }
    }
}

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public abstract class VirtualItem
    {
        public string Name, Description, ID;
        internal int Balance;

        protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ID = itemId; }

        /// <summary>
        /// Only sets the stored balance and ignores notify, so no balance-changed event is raised;
        /// Soomla raises OnCurrencyBalanceChanged or OnGoodBalanceChanged when notify is true.
        /// </summary>
        public int ResetBalance(int balance, bool notify = true) { return Balance = balance; }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public abstract class PurchaseType { }

    public class MarketItem
    {
        public string ProductId;
        public double Price;
        public string MarketPriceAndCurrency;
        public MarketItem(string productId, double price) { ProductId = productId; Price = price; }
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;
        public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId; }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class EquippableVG : VirtualGood
    {
        public EquippableVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class UpgradeVG : VirtualGood
    {
        public UpgradeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCategory
    {
        public string Name;
        public List<string> GoodItemIds;
        public VirtualCategory(string name, List<string> goodItemIds) { Name = name; GoodItemIds = goodItemIds; }
    }

    public static class StoreInfo
    {
        private static IStoreAssets _assets;

        internal static void SetStoreAssets(IStoreAssets assets) { _assets = assets; }

        public static List<VirtualCurrencyPack> CurrencyPacks { get { return _assets.GetCurrencyPacks().ToList(); } }

        public static VirtualItem GetItemByItemId(string itemId)
        {
            // An unknown ID makes First throw InvalidOperationException here, where Soomla throws
            // VirtualItemNotFoundException.
            return _assets.GetCurrencies().Cast<VirtualItem>().Concat(_assets.GetCurrencyPacks()).Concat(_assets.GetGoods()).First(i => i.ID == itemId);
        }
    }

    public static class SoomlaStore
    {
        public static bool Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.SetStoreAssets(storeAssets);
            StoreEvents.OnSoomlaStoreInitialized();
            return true;
        }

        public static void StartIabServiceInBg() { StoreEvents.OnIabServiceStarted(); }
        public static void StopIabServiceInBg() { StoreEvents.OnIabServiceStopped(); }
    }

    /// <summary>The phone's billing service: it answers unpaid unless a test's own call says the next purchase is paid.</summary>
    public static class Billing
    {
        private static string _nextOrderId;

        public static void SetNextPurchasePaid(string orderId) { _nextOrderId = orderId; }

        internal static void Purchase(PurchasableVirtualItem item)
        {
            StoreEvents.OnMarketPurchaseStarted(item);
            var orderId = _nextOrderId;
            _nextOrderId = null;
            if (orderId == null) StoreEvents.OnMarketPurchaseCancelled(item);
            else StoreEvents.OnMarketPurchase(item, string.Empty, new Dictionary<string, string> { { "orderId", orderId } });
        }
    }

    public static class StoreInventory
    {
        /// <summary>
        /// Neither a paid nor a cancelled answer changes a balance or raises OnItemPurchased here;
        /// in Soomla, a paid market purchase also gives the item to the player and raises those
        /// events after OnMarketPurchase.
        /// </summary>
        public static void BuyItem(string itemId) { Billing.Purchase((PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId)); }
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketRefund = delegate { };
        public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
        public static Action<EquippableVG> OnGoodEquipped = delegate { };
        public static Action<EquippableVG> OnGoodUnEquipped = delegate { };
        public static Action<VirtualGood, UpgradeVG> OnGoodUpgrade = delegate { };
        public static Action OnBillingSupported = delegate { };
        public static Action OnBillingNotSupported = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
        public static Action<PurchasableVirtualItem> OnItemPurchaseStarted = delegate { };
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
        public static Action<VirtualGood, int, int> OnGoodBalanceChanged = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        public static Action OnRestoreTransactionsStarted = delegate { };
        public static Action<bool> OnRestoreTransactionsFinished = delegate { };
        public static Action OnSoomlaStoreInitialized = delegate { };
        public static Action<int> OnUnexpectedStoreError = delegate { };
        public static Action OnIabServiceStarted = delegate { };
        public static Action OnIabServiceStopped = delegate { };
    }
}

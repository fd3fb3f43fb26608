// Stand-in for the Soomla Store SDK: item registry, balances in PlayerPrefs, coin purchases; market billing answers unpaid unless a test sets BillingPays.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string itemId) : base("Virtual item not found: " + itemId) { }
    }

    public class InsufficientFundsException : Exception
    {
        public InsufficientFundsException(string itemId) : base("Not enough funds to buy " + itemId) { }
    }

    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized;
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static Action<List<MarketItem>> OnMarketItemsRefreshFinished;
        public static Action<int> OnUnexpectedStoreError;
    }

    public static class SoomlaStore
    {
        public static bool Initialized { get; private set; }
        public static bool BillingPays;

        public static void Initialize(IStoreAssets assets)
        {
            StoreInfo.Register(assets);
            Initialized = true;
            if (StoreEvents.OnSoomlaStoreInitialized != null) StoreEvents.OnSoomlaStoreInitialized();
            RefreshMarketItemsDetails();
        }

        public static void RefreshMarketItemsDetails()
        {
            var items = StoreInfo.All.Values.OfType<PurchasableVirtualItem>().Select(i => i.PurchaseType).OfType<PurchaseWithMarket>().Select(p => p.MarketItem).ToList();
            items.ForEach(m => m.Refresh());
            if (StoreEvents.OnMarketItemsRefreshFinished != null) StoreEvents.OnMarketItemsRefreshFinished(items);
        }

        /// <summary>
        /// Both do nothing here, while in Soomla they keep the billing service connected in the
        /// background.
        /// </summary>
        public static void StartIabServiceInBg() { }
        public static void StopIabServiceInBg() { }

        public static void Reset()
        {
            StoreInfo.Register(null);
            Initialized = false;
            BillingPays = false;
        }
    }

    public static class StoreInfo
    {
        internal static readonly Dictionary<string, VirtualItem> All = new Dictionary<string, VirtualItem>();
        public static List<VirtualGood> Goods = new List<VirtualGood>();

        internal static void Register(IStoreAssets assets)
        {
            All.Clear();
            var currencies = assets == null ? new List<VirtualCurrency>() : assets.GetCurrencies().ToList();
            Goods = assets == null ? new List<VirtualGood>() : assets.GetGoods().ToList();
            var currencyPacks = assets == null ? new List<VirtualCurrencyPack>() : assets.GetCurrencyPacks().ToList();
            foreach (VirtualItem i in currencies.Cast<VirtualItem>().Concat(Goods).Concat(currencyPacks)) All[i.ItemId] = i;
        }

        public static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item;
            if (itemId == null || !All.TryGetValue(itemId, out item)) throw new VirtualItemNotFoundException(itemId);
            return item;
        }
    }

    public static class StoreInventory
    {
        static string Key(string itemId) { return "soomla.balance." + itemId; }

        public static int GetItemBalance(string itemId)
        {
            StoreInfo.GetItemByItemId(itemId);
            return PlayerPrefs.GetInt(Key(itemId), 0);
        }

        public static void GiveItem(string itemId, int amount) { Change(StoreInfo.GetItemByItemId(itemId), amount); }
        public static void TakeItem(string itemId, int amount) { Change(StoreInfo.GetItemByItemId(itemId), -amount); }

        static void Change(VirtualItem item, int amount)
        {
            var pack = item as VirtualCurrencyPack;
            var goods = item as SingleUsePackVG;
            if (pack != null) { GiveItem(pack.CurrencyItemId, pack.CurrencyAmount * amount); return; }
            if (goods != null) { GiveItem(goods.GoodItemId, goods.GoodAmount * amount); return; }
            int old = PlayerPrefs.GetInt(Key(item.ItemId), 0);
            int now = Math.Max(0, old + amount);
            PlayerPrefs.SetInt(Key(item.ItemId), now);
            PlayerPrefs.Save();
            // Only currency changes raise an event, while Soomla also reports changes to goods
            // balances through OnGoodBalanceChanged, which this stub lacks.
            if (item is VirtualCurrency && StoreEvents.OnCurrencyBalanceChanged != null) StoreEvents.OnCurrencyBalanceChanged((VirtualCurrency)item, now, now - old);
        }

        static PurchasableVirtualItem Purchasable(string itemId)
        {
            var item = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
            if (item == null) throw new VirtualItemNotFoundException(itemId);
            return item;
        }

        public static bool CanAfford(string itemId)
        {
            var price = Purchasable(itemId).PurchaseType as PurchaseWithVirtualItem;
            return price == null || GetItemBalance(price.TargetItemId) >= price.Amount;
        }

        public static void BuyItem(string itemId, string payload = "")
        {
            PurchasableVirtualItem item = Purchasable(itemId);
            var price = item.PurchaseType as PurchaseWithVirtualItem;
            if (price != null)
            {
                if (GetItemBalance(price.TargetItemId) < price.Amount) throw new InsufficientFundsException(itemId);
                TakeItem(price.TargetItemId, price.Amount);
                Change(item, 1);
            }
            else if (!SoomlaStore.BillingPays) return;
            else
            {
                // Billing succeeds at once and synchronously here, while Soomla opens the
                // platform's billing flow and reports the result later.
                Change(item, 1);
                string productId = ((PurchaseWithMarket)item.PurchaseType).MarketItem.ProductId;
                // The extras are fixed strings, while Soomla passes the order id, purchase JSON
                // and signature that Google Play returns.
                var extra = new Dictionary<string, string> {
                    { "orderId", "stand-in-order" },
                    { "originalJson", "{\"productId\":\"" + productId + "\",\"orderId\":\"stand-in-order\"}" },
                    { "signature", "stand-in-signature" } };
                if (StoreEvents.OnMarketPurchase != null) StoreEvents.OnMarketPurchase(item, payload, extra);
            }
            if (StoreEvents.OnItemPurchased != null) StoreEvents.OnItemPurchased(item, payload);
        }
    }
}

// Stand-in for the Soomla Store SDK's item model: currencies, goods, packs, purchase types, market items, store assets.
using System.Globalization;

namespace Soomla
{
    public abstract class SoomlaEntity<T>
    {
        public string Name, ID;
        /// <summary>
        /// The description is dropped, while Soomla keeps it on the entity as Description.
        /// </summary>
        protected SoomlaEntity(string name, string description, string id) { Name = name; ID = id; }
    }
}

namespace Soomla.Store
{
    public abstract class VirtualItem : SoomlaEntity<VirtualItem>
    {
        protected VirtualItem(string name, string description, string itemId) : base(name, description, itemId) { }
        public string ItemId { get { return ID; } }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class SingleUsePackVG : VirtualGood
    {
        public string GoodItemId;
        public int GoodAmount;
        public SingleUsePackVG(string goodItemId, int amount, string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            GoodItemId = goodItemId; GoodAmount = amount;
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId;
        }
    }

    public abstract class PurchaseType { }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;
        public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
    }

    public class PurchaseWithVirtualItem : PurchaseType
    {
        public string TargetItemId;
        public int Amount;
        public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }
    }

    public class MarketItem
    {
        public string ProductId, MarketPriceAndCurrency;
        public double Price;
        public MarketItem(string productId, double price) { ProductId = productId; Price = price; }
        /// <summary>
        /// The price text is built here as a dollar amount, while Soomla fills it with the
        /// localized price the platform store reports.
        /// </summary>
        internal void Refresh() { MarketPriceAndCurrency = "$" + Price.ToString("0.00", CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// Only currencies, goods and currency packs are asked for, while Soomla's interface also asks
    /// for a version and categories.
    /// </summary>
    public interface IStoreAssets
    {
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
    }
}

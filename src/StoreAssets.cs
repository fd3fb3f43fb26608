/*
 * Builds the catalogue the store library reads through IStoreAssets. It holds one coin currency, a
 * life bought for coins, three goods per power and eleven coin packs bought through the market.
 * Everything except the power goods is created once in static fields, while GetGoods rebuilds the
 * power goods from Power.Values and powerPrices on each call. After the market answers,
 * OnMarketItemsRefreshFinished keeps the market items and saves the currency symbol taken from the
 * first item's price string.
 */
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;

/// <summary>
/// The store catalogue: coins, lives, the power-up goods and the real-money coin packs.
/// </summary>
public class StoreAssets : IStoreAssets
{
    private const string COIN_CURRENCY_ITEM_ID = "currency_coin";
    private const string LIVE_GOOD_ITEM_ID = "live_good";

    /// <summary>
    /// This stays null until OnMarketItemsRefreshFinished first runs.
    /// </summary>
    public static List<MarketItem> MarketItemList;

    private static readonly VirtualCurrency COIN_CURRENCY = new VirtualCurrency("Coins", "", COIN_CURRENCY_ITEM_ID);

    /// <summary>
    /// One life costs 5 coins.
    /// </summary>
    private static readonly VirtualGood LIVE_GOOD = new SingleUseVG("Life", "", LIVE_GOOD_ITEM_ID,
        new PurchaseWithVirtualItem(COIN_CURRENCY_ITEM_ID, 5));

    private static readonly VirtualCurrencyPack COINS_PACK1 = CoinsPack("coins_pack_1", 50, 0.99);
    private static readonly VirtualCurrencyPack COINS_PACK2 = CoinsPack("coins_pack_2", 120, 1.99);
    public static readonly VirtualCurrencyPack COINS_PACK3 = CoinsPack("coins_pack_3", 300, 4.99);
    public static readonly VirtualCurrencyPack COINS_PACK4 = CoinsPack("coins_pack_4", 650, 9.99);
    private static readonly VirtualCurrencyPack COINS_PACK5 = CoinsPack("coins_pack_5", 1400, 19.99);
    public static readonly VirtualCurrencyPack COINS_PACK6 = CoinsPack("coins_pack_6", 3750, 49.99);
    /// <summary>
    /// Same coins as packs 3..6 at 30, 40, 40 and 50 percent off.
    /// </summary>
    public static readonly VirtualCurrencyPack DISCOUNT_COINS_PACK3 = CoinsPack("discount_coins_pack_3", 300, 3.49);
    public static readonly VirtualCurrencyPack DISCOUNT_COINS_PACK4 = CoinsPack("discount_coins_pack_4", 650, 5.99);
    public static readonly VirtualCurrencyPack DISCOUNT_COINS_PACK5 = CoinsPack("discount_coins_pack_5", 1400, 11.99);
    public static readonly VirtualCurrencyPack DISCOUNT_COINS_PACK6 = CoinsPack("discount_coins_pack_6", 3750, 24.99);
    public static readonly VirtualCurrencyPack PROMO_COINS_PACK = CoinsPack("promo_coins_pack", 500, 2.99);

    /// <summary>
    /// GetCurrencyPacks returns this same array instance, so changing an element changes what the
    /// store is given.
    /// </summary>
    public static readonly VirtualCurrencyPack[] currencyPacks = {
        COINS_PACK1, COINS_PACK2, COINS_PACK3, COINS_PACK4, COINS_PACK5, COINS_PACK6,
        DISCOUNT_COINS_PACK3, DISCOUNT_COINS_PACK4, DISCOUNT_COINS_PACK5, DISCOUNT_COINS_PACK6, PROMO_COINS_PACK
    };

    /// <summary>
    /// Coin price of one power-up, by PowerType.
    /// </summary>
    private static readonly int[] powerPrices = { 15, 10, 12, 20, 25, 20, 20, 20, 20 };
    /// <summary>
    /// The discount pack gives 3 uses of a power for 200% of its single price. For example, AIM at
    /// 15 coins makes 15 * 200 / 100 = 30 for three, and HAMMER at 25 makes 50.
    /// </summary>
    private const int DISCOUNT_PACK_AMOUNT = 3;
    private const int DISCOUNT_PACK_PRICE_PERCENT = 200;

    private static VirtualCurrencyPack CoinsPack(string id, int coins, double price)
    {
        // The display name is the coin count plus " Coins", so 300 becomes "300 Coins". The same
        // id serves as both the item id and the market product id.
        return new VirtualCurrencyPack(coins + " Coins", "", id, coins, COIN_CURRENCY_ITEM_ID, new PurchaseWithMarket(id, price));
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { COIN_CURRENCY };
    }

    /// <summary>
    /// For each power P: P_good_game (in game), P_good_level (on the map) and P_good_discount, a
    /// cheaper pack of P_good_game.
    /// </summary>
    public VirtualGood[] GetGoods()
    {
        // The life comes first, followed by three goods per power in Power.Values order.
        List<VirtualGood> goods = new List<VirtualGood> { LIVE_GOOD };
        foreach (Power power in Power.Values)
        {
            // The price is indexed by the enum's int, so powerPrices needs one entry per PowerType
            // value in declaration order. A PowerType past the end of the array throws.
            int price = powerPrices[(int)power.Type];
            string name = power.Type.ToString();
            goods.Add(new SingleUseVG(name, "", power.StoreGameId(), new PurchaseWithVirtualItem(COIN_CURRENCY_ITEM_ID, price)));
            goods.Add(new SingleUseVG(name, "", power.StoreLevelId(), new PurchaseWithVirtualItem(COIN_CURRENCY_ITEM_ID, price)));
            // The pack's first argument is the good it grants, the in-game id, so buying it adds 3
            // uses of that good. The name reads, for example, "3 AIM".
            goods.Add(new SingleUsePackVG(power.StoreGameId(), DISCOUNT_PACK_AMOUNT, DISCOUNT_PACK_AMOUNT + " " + name, "", power.StoreDiscountId(),
                new PurchaseWithVirtualItem(COIN_CURRENCY_ITEM_ID, price * DISCOUNT_PACK_PRICE_PERCENT / 100)));
        }
        return goods.ToArray();
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return currencyPacks;
    }

    /// <summary>
    /// Keeps the localized prices and the currency symbol that CoinPurchaseItemScript shows offline.
    /// </summary>
    public static void OnMarketItemsRefreshFinished(List<MarketItem> items)
    {
        MarketItemList = items;
        // An empty list or a blank price leaves the saved symbol unchanged, but MarketItemList is
        // still replaced.
        if (items.Count > 0 && !string.IsNullOrEmpty(items[0].MarketPriceAndCurrency))
        {
            // Keeps every character that is not a digit, dot, comma or whitespace, so "$0.99"
            // gives "$" and "0,99 €" gives "€". Only the first item is examined.
            string symbol = new string(items[0].MarketPriceAndCurrency.Where(c => !char.IsDigit(c) && c != '.' && c != ',' && !char.IsWhiteSpace(c)).ToArray());
            PlayerPrefs.SetString("LastCurrencySymbols", symbol);
            PlayerPrefs.Save();
        }
    }
}

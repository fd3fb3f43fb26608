/*
 * Sets up one row of the coin shop from a currency pack and handles its buy button. Init picks the
 * button sprite and the badge objects for particular packs and shows the coin amount. It takes the
 * price from the live market list, or from the price last saved in PlayerPrefs when that list is
 * null or empty. Live prices are written back to PlayerPrefs so later launches without the list
 * can still show them. _Buy uses the pack and callback stored by Init, so Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using System;

public class CoinPurchaseItemScript : MonoBehaviour {
    public Text coinText;
    public Text priceText;

    public Sprite defaultSprite;
    public Sprite discountSprite;

    public Image button;

    public GameObject discount2h;
    public GameObject discount8h;
    public GameObject discount16h;
    public GameObject discount24h;

    public GameObject discount20;
    public GameObject discount30;
    public GameObject discount40;
    public GameObject discount50;

    private VirtualCurrencyPack pack;
    private Action didPurchase;

    public void Init (VirtualCurrencyPack pack, Action didPurchase) {
        // Any pack whose id contains "discount" gets the discount sprite, while the badge checks
        // below match exact pack instances.
        if (pack.ItemId.Contains("discount") && button != null) {
            button.sprite = discountSprite;
        }


        if (discount2h != null &&
            pack == StoreAssets.COINS_PACK3) {
            discount2h.SetActive(true);
        }

        if (discount24h != null &&
            pack == StoreAssets.COINS_PACK6) {
            discount24h.SetActive(true);
        }
        if (discount30 != null &&
           pack == StoreAssets.DISCOUNT_COINS_PACK3) {
            discount30.SetActive(true);
        }
        if (discount40 != null &&
           pack == StoreAssets.DISCOUNT_COINS_PACK4) {
            discount40.SetActive(true);
        }

        if (discount50 != null &&
           pack == StoreAssets.DISCOUNT_COINS_PACK6) {
            discount50.SetActive(true);
        }

        this.pack = pack;
        this.didPurchase = didPurchase;

        if (coinText) {
            coinText.text = pack.CurrencyAmount.ToString();            
        }

        // The symbol is only used to format the fallback price; with the default "$" and a price
        // of 4.99 the format "$0.00" gives "$4.99".
        string symbol = PlayerPrefs.GetString("LastCurrencySymbols", "$"); 
        if (StoreAssets.MarketItemList == null || StoreAssets.MarketItemList.Count == 0) {
            
            // The casts expect the pack to be sold through the market and throw for any other
            // purchase type.
            double price = ((PurchaseWithMarket)((PurchasableVirtualItem)pack).PurchaseType).MarketItem.Price;
            string productId = ((PurchaseWithMarket)((PurchasableVirtualItem)pack).PurchaseType).MarketItem.ProductId;
            string savedPrice = PlayerPrefs.GetString("LastSavedPrice"+ productId, price.ToString(symbol + "0.00"));
            Debug.Log("33333333 " + savedPrice);
            priceText.text = savedPrice;
        }
        else {
            string productId = ((PurchaseWithMarket)((PurchasableVirtualItem)pack).PurchaseType).MarketItem.ProductId;
            string price = GetPrice(productId);
            // GetPrice returns an empty string when the id is missing, and that value is saved as
            // it is.
            PlayerPrefs.SetString("LastSavedPrice"+ productId, price);
            PlayerPrefs.Save();
            Debug.Log("5555555 " + price);

            priceText.text = price;
        }
    }

    /// <summary>
    /// Scans the list for an exact product id match and returns the first match's
    /// price-and-currency string, or an empty string.
    /// </summary>
    private string GetPrice(string id) {
        foreach (var item in StoreAssets.MarketItemList) {
            if (string.Equals(item.ProductId, id)) {
                return item.MarketPriceAndCurrency;
            }
        }
        return string.Empty;
    }
    
    public void _Buy () {

        // In development builds on a device, coins are granted straight into the store inventory
        // and no real purchase is made.
        if (Debug.isDebugBuild && !Application.isEditor) {
            StoreInventory.GiveItem("currency_coin", pack.CurrencyAmount);
            return;
        }

        CreditsManager.Instance.BuyCurrencyItem(pack, didPurchase);
    }
}

/*
 * Wraps the Soomla store: it initialises the store once, reads and changes the balances of coins,
 * lives and power-ups, and starts purchases. Purchases finish asynchronously, so BuyCurrencyItem
 * and BuyGoodItem store one pending callback in _callback. The OnItemPurchased or OnMarketPurchase
 * handler that Start subscribes then runs it and clears it. Every balance change made here is also
 * reported through AnalyticsManager.Instance, which must already exist when these methods run.
 * Market purchases of some coin packs also start an immortal-lives timer and may set discount
 * values in SettingsScript.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using GameAnalyticsSDK;
using Soomla;
using Soomla.Store;

public class CreditsManager : MonoBehaviour
{
    public static CreditsManager Instance { get; private set; }
    public StoreAssets Assets;

    /// <summary>
    /// Holds at most one pending purchase callback, so a second purchase started before the first
    /// completes replaces it.
    /// </summary>
    private Action _callback;

    /// <summary>
    /// Runs when a coin-priced purchase cannot be afforded. It starts as an empty action, so
    /// calling it needs no null check.
    /// </summary>
    public static Action OnVirtualPufchaseFail = () => { };


    /// <summary>
    /// A newer instance replaces the old one, whose store handlers go with it; Start then subscribes
    /// again, and Soomla is only initialised once because of the Initialized check.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
            Instance = null;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public int Coins { get { return StoreInventory.GetItemBalance("currency_coin"); } }

    public int Lives { get { return StoreInventory.GetItemBalance("live_good"); } }

    private void Start()
    {
        StoreEvents.OnSoomlaStoreInitialized += OnInitialized;
        StoreEvents.OnMarketPurchase += OnMarketPurchase;
        StoreEvents.OnItemPurchased += OnItemPurchased;
        // Assigned with = rather than +=, so this replaces any handler already set on that event.
        StoreEvents.OnUnexpectedStoreError = (int i) => { Debug.Log("!!SOOMLA ERROR: " + i); };

        // Initialisation and the refresh subscription happen only while Soomla is not yet
        // initialised; a later replacement instance only subscribes the handlers above.
        if (!SoomlaStore.Initialized)
        {
            Assets = new StoreAssets();
            StoreEvents.OnMarketItemsRefreshFinished += StoreAssets.OnMarketItemsRefreshFinished;
            SoomlaStore.Initialize(Assets);
            SoomlaStore.StartIabServiceInBg();
        }
    }

    private void OnDestroy()
    {
        // Unsubscribes so the static store events no longer call into a destroyed instance.
        StoreEvents.OnSoomlaStoreInitialized -= OnInitialized;
        StoreEvents.OnMarketPurchase -= OnMarketPurchase;
        StoreEvents.OnItemPurchased -= OnItemPurchased;
    }

    private void OnApplicationQuit()
    {
        SoomlaStore.StopIabServiceInBg();
    }

    public void GivePowerUp(string itemType, string item, Power power, int countPoint)
    {
        string goodId = power.StoreGameId();
        StoreInventory.GiveItem(goodId, countPoint);
        AnalyticsManager.Instance.LogGiveResource(itemType, item, AnalyticsManager.Instance.GetGoodNameById(goodId),
            countPoint);
    }


    public void GetBoosterPack(Action success)
    {
        // With 70 coins the pack is granted and 5 coins remain; with 64 nothing changes and the
        // fail action runs instead.
        int price = 65;
        if (Coins >= price)
        {
            GivePowerUp("Purchase", "BoosterPack", Power.RAINBOW, 1);
            GivePowerUp("Purchase", "BoosterPack", Power.BAG_STONES, 1);
            TakeCurrency("Purchase", "BoosterPack", price);
            success();
        }
        else 
        {
            OnVirtualPufchaseFail();
        }
    }

    public void GetFaceBookRewards()
    {
        GiveCurrency("Gift", "FacebookConnect", 10);
        GivePowerUp("Gift", "FacebookConnect", Power.RAINBOW, 1);
        GivePowerUp("Gift", "FacebookConnect", Power.AIM, 2);
        GivePowerUp("Gift", "FacebookConnect", Power.SWAP, 3);
    }

    public void OnItemPurchased(PurchasableVirtualItem pvi, string s)
    {
        // Runs the pending callback once and clears it, so it cannot fire again for a later
        // purchase.
        if (_callback != null)
        {
            _callback();
            _callback = null;
        }

        PurchaseWithVirtualItem pvI = pvi.PurchaseType as PurchaseWithVirtualItem;

        // A pack is logged under the name of the good it contains, and a single good under its own
        // id. Both report the coin Amount of the purchase type as the coins spent and as the goods
        // gained.
        if (pvi is SingleUsePackVG) {
            
           SingleUsePackVG singleUseVG = pvi as SingleUsePackVG;
            AnalyticsManager.Instance.LogTakeResource("Purchase", AnalyticsManager.Instance.GetGoodNameById(singleUseVG.GoodItemId), "Coins", pvI.Amount);
            AnalyticsManager.Instance.LogGiveResource("Purchase", pvi.Name, AnalyticsManager.Instance.GetGoodNameById(singleUseVG.GoodItemId), pvI.Amount);
                                              
        }
        else if(pvi is SingleUseVG){

            AnalyticsManager.Instance.LogTakeResource("Purchase", AnalyticsManager.Instance.GetGoodNameById(pvi.ItemId), "Coins", pvI.Amount);
            AnalyticsManager.Instance.LogGiveResource("Purchase", pvi.Name, AnalyticsManager.Instance.GetGoodNameById(pvi.ID), pvI.Amount);
        }
    }

    public void OnMarketPurchase(PurchasableVirtualItem pvi, string s,
        Dictionary<string, string> extra)
    {
        if (_callback != null)
        {
            _callback();
            _callback = null;
        }

        PurchaseWithMarket pwm = pvi.PurchaseType as PurchaseWithMarket;

        if (pwm != null)
        {
            MarketItem mi = pwm.MarketItem;

            // Each pack starts the immortal-lives timer with its own value: pack 3 gives 2, pack 4
            // gives 8, pack 5 gives 16 and pack 6 gives 24. The discount variants use the same
            // values.
            if (mi.ProductId == "coins_pack_3")
            {
                ImmortalLives.Instance.StartTimer(() => { }, 2);
            }

            if (mi.ProductId == "coins_pack_4")
            {
                ImmortalLives.Instance.StartTimer(() => { }, 8);
            }

            if (mi.ProductId == "coins_pack_5")
            {
                ImmortalLives.Instance.StartTimer(() => { }, 16);
            }

            if (mi.ProductId == "coins_pack_6")
            {
                ImmortalLives.Instance.StartTimer(() => { }, 24);
            }
            
            if (mi.ProductId == "discount_coins_pack_3")
            {
                ImmortalLives.Instance.StartTimer(() => { }, 2);
                // Here and in the two discount packs below, the discount value is set to 3 only
                // when IsDiscountPeriod returns false for that pack's argument.
                if (!PromptDialogPrefs.IsDiscountPeriod(2))
                {
                    SettingsScript.Discount30 = 3;
                }
            }
            
            if (mi.ProductId == "discount_coins_pack_4")
            {
                ImmortalLives.Instance.StartTimer(() => { }, 8);
                if (!PromptDialogPrefs.IsDiscountPeriod(5))
                {
                    SettingsScript.Discount40 = 3;
                }
            }
            
            if (mi.ProductId == "discount_coins_pack_6")
            {
                ImmortalLives.Instance.StartTimer(() => { }, 24);
                if (!PromptDialogPrefs.IsDiscountPeriod(7))
                {
                    SettingsScript.Discount50 = 3;
                }
            }

            string origialJson, signature;
            // The Google Play business event is sent only when the receipt JSON and the signature
            // are both present in extra.
            if (extra.TryGetValue("originalJson", out origialJson) && extra.TryGetValue("signature", out signature))
            {
                // Price is rounded to whole cents: 0.99 becomes 99.
                GameAnalytics.NewBusinessEventGooglePlay("USD", (int) Math.Round(mi.Price * 100), pvi.ItemId, pvi.ItemId, "cart",
                    origialJson, signature);
            }
        }
    }

    public void GiveCurrency(string itemType, string item, int amount)
    {
        StoreInventory.GiveItem("currency_coin", amount);
        AnalyticsManager.Instance.LogGiveResource(itemType, item, "Coins", amount);
    }


    public void TakeCurrency(string itemType, string item, int amount)
    {
        StoreInventory.TakeItem("currency_coin", amount);
        AnalyticsManager.Instance.LogTakeResource(itemType, item, "Coins", amount);
    }

    public void TakeOne(Power power)
    {
        // Spends the game-wide copy first and falls back to the level copy. If both balances are
        // 0, nothing is taken or logged. Both branches log under the game id.
        if (StoreInventory.GetItemBalance(power.StoreGameId()) > 0)
        {
            StoreInventory.TakeItem(power.StoreGameId(), 1);
            AnalyticsManager.Instance.LogPowerup(power.StoreGameId());
        }
        else if (StoreInventory.GetItemBalance(power.StoreLevelId()) > 0)
        {
            StoreInventory.TakeItem(power.StoreLevelId(), 1);
            AnalyticsManager.Instance.LogPowerup(power.StoreGameId());
        }
    }

    public void GiveLives(string itemType, string item, int amount)
    {
        StoreInventory.GiveItem("live_good", amount);
        AnalyticsManager.Instance.LogGiveResource(itemType, item, "Lives", amount);
    }

    public int GetItemBalance(string id)
    {
        return StoreInventory.GetItemBalance(id);
    }

    public int GetItemBalance(Power power)
    {
        // Adds the level, game and discount copies, so balances of 1, 2 and 0 give 3.
        return GetBalance(new string[] {power.StoreLevelId(), power.StoreGameId(), power.StoreDiscountId()});
    }

    public void BuyCurrencyItem(VirtualCurrencyPack pack, Action callback)
    {
        // The callback runs later, in OnMarketPurchase or OnItemPurchased, not when this method
        // returns.
        _callback = callback;
        StoreInventory.BuyItem(pack.ItemId);
    }

    public void TakeLives(string itemType, string item, int amount)
    {
        StoreInventory.TakeItem("live_good", amount);

        // Analytics is skipped when either label is null. A zero amount is logged as 1, while the
        // inventory call above still received 0.
        if (itemType != null && item != null)
        {
            if (amount == 0) amount = 1;

            AnalyticsManager.Instance.LogTakeResource(itemType, item, "Lives", amount);
        }
    }

    public bool BuyGoodItem(VirtualGood good, Action callback)
    {
        return BuyGoodItem(good.ItemId, callback);
    }


    public bool BuyGoodItem(string itemId, Action callback)
    {
        // Only an affordable purchase stores the callback and starts the buy; true means the
        // purchase was started, not that it completed.
        if (StoreInventory.CanAfford(itemId))
        {
            _callback = callback;
            StoreInventory.BuyItem(itemId);
            return true;
        }
        else
        {
            OnVirtualPufchaseFail();
            return false;
        }
    }

    public int GetVirtualItemPrice(string itemId)
    {
        PurchaseWithVirtualItem purchaseType =
            StoreInfo.Goods.First(g => g.ItemId.Equals(itemId)).PurchaseType as PurchaseWithVirtualItem;
        return purchaseType.Amount;
    }

    public void OnInitialized()
    {
        // On the first run the player is given 5 lives once the store is ready.
        if (SettingsScript.IsFirstRun)
        {
            GiveLives("GamePlay", "Restore", 5);
        }
    }

    public int GetBalance(string[] ids)
    {
        // An empty id array gives 0.
        int count = 0;
        foreach (string id in ids)
            count += StoreInventory.GetItemBalance(id);

        return count;
    }
}

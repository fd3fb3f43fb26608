/*
 * Shows a coin-priced booster shop and keeps its balance label in step with the store's currency
 * events. Awake fills the label and subscribes a handler kept in a field, so OnDestroy can remove
 * the same delegate. Show stores the caller's callback. Each Buy method passes its power's
 * discount item id and that callback to CreditsManager, so Show should run before any purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using System;

public class BoostersDialog : MonoBehaviour {

    public Text currentBalance;

    private Action _successAction;

    /// <summary>
    /// Held so OnDestroy can unsubscribe this exact delegate; a new lambda there would not match,
    /// and the handler would stay attached.
    /// </summary>
    private Action<VirtualCurrency, int, int> onBalanceChanged;

    void Awake () {
        currentBalance.text = CreditsManager.Instance.Coins.ToString();

        StoreEvents.OnCurrencyBalanceChanged += onBalanceChanged = (VirtualCurrency virtualCurrency, int balance, int amountAdded) => {
            if (currentBalance != null) {
                currentBalance.text = CreditsManager.Instance.Coins.ToString();
            }
        };
    }

    void OnDestroy () {
        StoreEvents.OnCurrencyBalanceChanged -= onBalanceChanged;
    }

    public void Show (Action successListener = null) {
        _successAction = successListener;
        GetComponent<TPDialog>().ShowDialog();
    }

    public void BuySuperAim () {
        CreditsManager.Instance.BuyGoodItem(Power.AIM.StoreDiscountId(), _successAction);
    }

    public void BuyHammer () {
        CreditsManager.Instance.BuyGoodItem(Power.HAMMER.StoreDiscountId(), _successAction);
    }

    public void BuyRainbow () {
        CreditsManager.Instance.BuyGoodItem(Power.RAINBOW.StoreDiscountId(), _successAction);
    }

    public void BuySwap () {
        CreditsManager.Instance.BuyGoodItem(Power.SWAP.StoreDiscountId(), _successAction);
    }

    public void Play () {
        // FindObjectOfType returns the first GameplayController it finds, and this line throws if
        // the scene has none.
        FindObjectOfType<GameplayController>().gamePaused = false;
        GetComponent<TPDialog>().CloseDialog();
    }
}

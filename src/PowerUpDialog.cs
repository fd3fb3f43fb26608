/*
 * Shows one power-up offer and buys it with coins. Init opens the dialog and uses the loaded scene
 * name to decide between game mode and level-map mode. It then fills the icon, name and
 * description from parallel arrays indexed by the power's numeric value and shows the item's price
 * and the balance. The mode chooses which store item id is bought, and on the level map the dialog
 * closes before the purchase.
 */
using UnityEngine;
using UnityEngine.UI;

using Soomla.Store;
using System;

public class PowerUpDialog : MonoBehaviour {
    public Image icon;
    public Sprite[] sprites;
    public Text name;
    public string[] nameOfElemnt;
    public Text nameDiscription;
    public string[] nameOfDescription;
    public Text price;
    public string[] countPrice;
    public Text currentBalance;
    public string[] currentCountPrice;

    private PowerType power;
    private Action successAction;
    private enum Mode : int { LEVEL_MAP, GAME }
    private Mode mode;

    void Awake () {
        StoreEvents.OnCurrencyBalanceChanged += (VirtualCurrency virtualCurrency, int balance, int amountAdded) => {
            if (currentBalance != null) {
                currentBalance.text = CreditsManager.Instance.Coins.ToString();
            }
        };
    }


    public void OnButtonBuyClick () {
        if (mode == Mode.LEVEL_MAP) {
            GetComponent<TPDialog>().CloseDialog();
        }
        CreditsManager.Instance.BuyGoodItem(GetGoodId(power), successAction);
    }

    public void Init (PowerType power, Action successListener = null) {
        GetComponent<TPDialog>().ShowDialog();
        // Any scene other than GameScene counts as the level map.
        mode = Application.loadedLevelName.Equals("GameScene") ? Mode.GAME : Mode.LEVEL_MAP;
        this.power = power;
        // Each array needs an entry at every PowerType value used, or this indexing throws.
        icon.sprite = sprites[(int)power];
        name.text = nameOfElemnt[(int)power];
        nameDiscription.text = nameOfDescription[(int)power];
        price.text = CreditsManager.Instance.GetVirtualItemPrice(GetGoodId(power)).ToString();
        currentBalance.text = CreditsManager.Instance.Coins.ToString();

        successAction = successListener;
    }

    private string GetGoodId (PowerType power) {
        if (mode == Mode.LEVEL_MAP) {
            return Power.Get(power).StoreLevelId();
        } else {
            return Power.Get(power).StoreGameId();
        }
    }
}

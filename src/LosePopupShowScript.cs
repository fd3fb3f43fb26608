/*
 * Purchase popup offering extra stones with a 10-second countdown. The first offer buys a
 * BAG_STONES item, consumes it at once and adds 10 shots. After that first purchase, each later
 * offer buys a booster pack, adding 10 shots and one booster to the booster button. A successful
 * purchase closes the popup and unpauses the game, and the coin balance shown follows store
 * balance changes while the popup exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LosePopupShowScript : FadeMenuScript
{
    public static System.Action OnCloseDialog = () => { };

    public Image iconPack;
    public Sprite tenPack;

    public Image iconPackBag;
    public Sprite packBag;

    public Text extraStones;
    public string nameOfExtraStones;

    public Text rainbow;
    public string rainbowOfExtraStones;

    public Text timer;

    public Text pricePack;
    public string countPricePack;

    public Text priceBackPack;
    public string countPriceBackPack;

    public Text currentBalance;
    public string[] currentCountPrice;

    private PowerType power;

    /// <summary>
    /// Stays true until the first BAG_STONES purchase succeeds; it picks both the window Show opens
    /// and the item OnBuyButtonClick buys.
    /// </summary>
    private bool isFirstLose = true;
    private readonly int countDownSeconds = 10;

    [SerializeField]
    private Game game;

    [SerializeField]
    private BoosterButton boosterButton;

    /// <summary>
    /// Kept so OnDestroy can remove the same delegate that Awake added.
    /// </summary>
    private System.Action<Soomla.Store.VirtualCurrency, int, int> onBalanceChanged;

    void Awake()
    {
        base.Awake();

        Soomla.Store.StoreEvents.OnCurrencyBalanceChanged += onBalanceChanged = delegate
        {
            // Skips the update when no balance text is assigned.
            if (currentBalance != null)
            {
                currentBalance.text = CreditsManager.Instance.Coins.ToString();
            }
        };
    }

    void OnDestroy()
    {
        Soomla.Store.StoreEvents.OnCurrencyBalanceChanged -= onBalanceChanged;
    }

    public void OnBuyButtonClick()
    {
        if (isFirstLose)
        {
            // The callback runs only on a successful purchase; the bought item is taken straight
            // back out of the balance, so what the player gets is the 10 shots.
            CreditsManager.Instance.BuyGoodItem(Power.Get(PowerType.BAG_STONES).StoreGameId(), () =>
            {
                SuccessBuy();
                CreditsManager.Instance.TakeOne(Power.Get(PowerType.BAG_STONES));
                AddStones();
                isFirstLose = false;
            });
        }
        else
        {
            CreditsManager.Instance.GetBoosterPack(() =>
            {
                SuccessBuy();
                AddBagPack();
            });
        }
    }

    private void SuccessBuy()
    {
        Navigate.Remove(Navi);
        TryToUnpauseGame();
        gameObject.SetActive(false);
    }

    public override void Disable()
    {
        OnCloseDialog();
        base.Disable();
    }

    public void InitFirstWindow()
    {
        ShowDialog(null);
        iconPack.sprite = tenPack;
        extraStones.text = nameOfExtraStones;
        pricePack.text = countPricePack;
        // Started by name as a coroutine on this object; it shows 9 down to 0, one number per
        // second.
        StartCoroutine("Countdown", countDownSeconds);
        currentBalance.text = CreditsManager.Instance.Coins.ToString();
    }

    public void InitSecondWindow()
    {
        ShowDialog(null);
        iconPackBag.sprite = packBag;
        rainbow.text = string.Format("{0}\n{1}", nameOfExtraStones, rainbowOfExtraStones);
        priceBackPack.text = countPriceBackPack;
        StartCoroutine("Countdown", countDownSeconds);
        currentBalance.text = CreditsManager.Instance.Coins.ToString();
    }

    IEnumerator Countdown(int time) {
        while (time > 0)
        {
            // Decrements before showing, so starting from 10 the first number shown is 9 and the
            // last is 0.
            time--;
            timer.text = (time).ToString();
            yield return new WaitForSeconds(1);
        }
    }

    void AddStones()
    {
        game.RemainShoot += 10;
    }

    void AddBagPack()
    {
        AddStones();
        // Changes only the button's local count; its CreditsManager balance is not touched here.
        boosterButton.amount += 1;
        boosterButton.UpdatePowerUpCount();
    }

    public void Show()
    {
        if (isFirstLose)
        {
            InitFirstWindow();
        }
        else
        {
            InitSecondWindow();
        }
    }
}

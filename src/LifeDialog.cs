/*
 * Lives popup that keeps the coin balance on screen, buys lives through LifeManager and opens the
 * more-lives or ask-friends dialogs.
 */
using UnityEngine;
using Soomla.Store;
using UnityEngine.UI;

public class LifeDialog : MonoBehaviour
{
    [SerializeField]
    private TPDialog moreLives;
    [SerializeField]
    private TPDialog askFriends;
    [SerializeField]
    private PurchaseConfirmedScript purchaseConfirmed;
    [SerializeField]
    private Text currentBalance;

    /// <summary>
    /// Kept in a field so OnDestroy can unsubscribe the exact delegate that Start added.
    /// </summary>
    private System.Action<VirtualCurrency, int, int> onBalanceChanged;

    private void Start()
    {
        // This handler is removed when the dialog is destroyed.
        StoreEvents.OnCurrencyBalanceChanged += onBalanceChanged = (virtualCurrency, balance, amountAdded) =>
        {
            // The text is read from CreditsManager rather than from the event's balance argument,
            // and is skipped once the Text has been destroyed.
            if (currentBalance != null)
            {
                currentBalance.text = CreditsManager.Instance.Coins.ToString();
            }
        };
        currentBalance.text = CreditsManager.Instance.Coins.ToString();
    }

    private void OnDestroy()
    {
        StoreEvents.OnCurrencyBalanceChanged -= onBalanceChanged;
    }

    public void ShowLivesPopup()
    {
        moreLives.ShowDialog(null);
    }

    public void BuyLives()
    {
        // The confirmation is shown only when LifeManager reports the purchase went through.
        if (LifeManager.instance.BuyLives())
        {
            purchaseConfirmed.LivesConfirmed();
        }
    }

    public void ShowAskFriendsPopup()
    {
            Navigate.CloseThenGo(askFriends);
    }
}

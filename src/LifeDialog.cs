using UnityEngine;
using Soomla.Store;
using UnityEngine.UI;

/// <summary>
/// Lives dialog: shows the coin balance and lets the player buy lives or ask friends.
/// </summary>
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

    private void Start()
    {
        // This handler is never removed; the null check covers a balance text destroyed with the
        // dialog.
        StoreEvents.OnCurrencyBalanceChanged += (arg1, arg2, arg3) =>
        {
            if (currentBalance != null)
            {
                currentBalance.text = CreditsManager.Instance.Coins.ToString();
            }
        };
        currentBalance.text = CreditsManager.Instance.Coins.ToString();
    }

    public void ShowLivesPopup()
    {
        moreLives.ShowDialog(null);
    }

    public void BuyLives()
    {
        // The confirmation appears only when the purchase returns true.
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

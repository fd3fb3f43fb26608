/*
 * Runs a two-tab dialog that switches between a store panel and an earn panel and shows the coin
 * balance. Start sets the balance once, and a currency-change handler keeps it current until
 * OnDestroy removes that same delegate. Each tab method shows its own panel and hides the other.
 * It also makes only the other tab's button clickable, moves the selected tab one sibling later
 * and logs the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class MonetisationDialogScript : MonoBehaviour {

    public Button storeButton;
    public Button earnButton;

    public GameObject storePanel;
    public GameObject earnPanel;

    public Text moneyCountText;

    private System.Action<VirtualCurrency, int, int> onBalanceChanged;

    private void Awake () {
        // The handler is removed when the dialog is destroyed.
        StoreEvents.OnCurrencyBalanceChanged += onBalanceChanged = (VirtualCurrency virtualCurrency, int balance, int amountAdded) => {
            if (moneyCountText != null) {
                moneyCountText.text = CreditsManager.Instance.Coins.ToString();
            }
        };
    }

    private void OnDestroy () {
        StoreEvents.OnCurrencyBalanceChanged -= onBalanceChanged;
    }

    /// <summary>
    /// The handler only reacts to later balance changes, so the first value has to be set here.
    /// </summary>
    void Start() {
        moneyCountText.text = CreditsManager.Instance.Coins.ToString();
    }

	public void _SetActiveStorePanel () {
        earnButton.interactable = true;
        storeButton.interactable = false;
        MoveInHierarchy(storeButton.transform, 1);
        storePanel.SetActive(true);
        earnPanel.SetActive(false);
        AnalyticsManager.Instance.LogScreen("Monetisation Store");
    }

    public void _SetActiveEarnPanel () {
        storeButton.interactable = true;
        earnButton.interactable = false;
        MoveInHierarchy(earnButton.transform, 1);
        earnPanel.SetActive(true);
        storePanel.SetActive(false);
        AnalyticsManager.Instance.LogScreen("Monetisation Earn");
    }

    /// <summary>
    /// A higher sibling index is drawn later, so the selected tab renders over the siblings before
    /// it.
    /// </summary>
    private void MoveInHierarchy (Transform tab, int delta) {
        int index = tab.GetSiblingIndex();
        tab.SetSiblingIndex(index + delta);
    }



    /// <summary>
    /// _SetActiveStorePanel logs this screen.
    /// </summary>
    public void ShowMonetisationDialogStore () {
        _SetActiveStorePanel();
    }

    public void ShowMonetisationDialogEarn () {
        _SetActiveEarnPanel();
    }

}

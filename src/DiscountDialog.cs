/*
 * Binds two coin purchase items, a regular pack and its discounted counterpart chosen by the
 * discount setting. Only a successful purchase of the discounted item leads on to the purchase
 * confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla;

public class DiscountDialog : MonoBehaviour {

    [SerializeField]
    Text oldPrice;

    [SerializeField]
    Text newPrice;

    [SerializeField]
    Text titleText;

	[SerializeField]
	CoinPurchaseItemScript purchaseNewItem;

	[SerializeField]
	CoinPurchaseItemScript purchaseOldItem;

	[SerializeField]
	PurchaseConfirmedScript purchaseConfirm;

    public enum DiscountType
    {
        DISCOUNT_30,
        DISCOUNT_40,
        DISCOUNT_50
    }

    /// <summary>
    /// Read once in Awake, so it must be set before then; changing it later does not rebind the
    /// items.
    /// </summary>
    public DiscountType discount = DiscountType.DISCOUNT_30;


    void Awake()
    {
		if (discount == DiscountType.DISCOUNT_30) {
			// The regular item gets a callback that does nothing, so a purchase through it has no
			// effect in this dialog.
			purchaseOldItem.Init (StoreAssets.COINS_PACK3, () => { return;});
			purchaseNewItem.Init (StoreAssets.DISCOUNT_COINS_PACK3, OnPurchaseSuccess);

		} else if (discount == DiscountType.DISCOUNT_40) {
			purchaseOldItem.Init (StoreAssets.COINS_PACK4, () => { return;});
			purchaseNewItem.Init (StoreAssets.DISCOUNT_COINS_PACK4, OnPurchaseSuccess);

		} else if (discount == DiscountType.DISCOUNT_50) {
			purchaseOldItem.Init (StoreAssets.COINS_PACK6, () => { return;});
			purchaseNewItem.Init (StoreAssets.DISCOUNT_COINS_PACK6, OnPurchaseSuccess);

		}
    }
  

	/// <summary>
	/// The dialog's buy action always goes to the discounted item.
	/// </summary>
	public void Buy(){
		purchaseNewItem._Buy ();
	}



    void OnPurchaseSuccess()
    {
        purchaseConfirm.CoinsConfirmed();
    }
}

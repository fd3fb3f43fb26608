/*
 * Rebuilds the coin shop list each time the panel is enabled. It destroys the existing rows and
 * walks the store's currency packs. It skips the promo pack, the fifth discount pack, and any
 * discount pack or regular pack ruled out by its SettingsScript flag. It then creates a row for
 * each remaining pack, with a callback that shows the purchase confirmation.
 */
using UnityEngine;
using Soomla.Store;

public class StorePanelScript : MonoBehaviour {
    public GameObject itemPrefab;
    [SerializeField] private PurchaseConfirmedScript purchaseConfirm;

    public void ClearStorePanel() {
        foreach (Transform child in transform) {
            Destroy(child.gameObject);
        }
    }
    
	public void OnEnable () {
        ClearStorePanel();

        foreach (VirtualCurrencyPack pack in StoreAssets.currencyPacks) {
			if (pack == StoreAssets.PROMO_COINS_PACK)
				continue;


            // Discount packs show only while their flag is 1 or 2, and the check below hides the
            // matching regular pack in those states. For flag values 0 to 3 exactly one pack of
            // each pair appears; Discount30 == 2, for example, shows DISCOUNT_COINS_PACK3 and
            // hides COINS_PACK3.
            if (pack == StoreAssets.DISCOUNT_COINS_PACK3 &&
                (SettingsScript.Discount30 == 0 || SettingsScript.Discount30 == 3)) {
                continue;
            }
            if (pack == StoreAssets.DISCOUNT_COINS_PACK4 &&
                (SettingsScript.Discount40 == 0 || SettingsScript.Discount40 == 3)) {
                continue;
            }
            if (pack == StoreAssets.DISCOUNT_COINS_PACK5) {
                continue;
            }
            if (pack == StoreAssets.DISCOUNT_COINS_PACK6 &&
                (SettingsScript.Discount50 == 0 || SettingsScript.Discount50 == 3)) {
                continue;
            }

            if (pack == StoreAssets.COINS_PACK3 && (SettingsScript.Discount30 == 1 || SettingsScript.Discount30 == 2) ||
                pack == StoreAssets.COINS_PACK4 && (SettingsScript.Discount40 == 1 || SettingsScript.Discount40 == 2) ||
                pack == StoreAssets.COINS_PACK6 && (SettingsScript.Discount50 == 1 || SettingsScript.Discount50 == 2)) {
                continue;
            }

            GameObject coinItem = Instantiate(itemPrefab);
            CoinPurchaseItemScript script = coinItem.GetComponent<CoinPurchaseItemScript>();

            script.Init(pack, OnPurchaseSuccess);

            // Setting parent directly keeps world scale, so the local scale is reset to 1
            // afterwards.
            coinItem.transform.parent = transform;
            coinItem.transform.localScale = new Vector3(1, 1, 1);
        }

    }

    private void OnPurchaseSuccess() {
        purchaseConfirm.CoinsConfirmed();
    }
}

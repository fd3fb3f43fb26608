using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the purchase confirmation dialog and shows it with the matching message.
/// </summary>
public class PurchaseConfirmedScript : MonoBehaviour
{
    public Text messageText;
    public string coinsMessage = "PURCHASE CONFIRMED!\nCOINS ADDED";
    public string livesMessage = "PURCHASE CONFIRMED!\nLIVES RESTORED";

    public void CoinsConfirmed()
    {
        Show(coinsMessage);
    }

    public void LivesConfirmed()
    {
        Show(livesMessage);
    }

    void Show(string message)
    {
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxPurchaseAndRewardClaimed);
        GetComponent<TPDialog>().ShowDialog();
        messageText.text = message;
    }
}

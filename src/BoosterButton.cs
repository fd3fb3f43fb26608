/*
 * Button for a stored booster: it shows the balance read from CreditsManager, shows a plus icon
 * when none is left, and spends one through CreditsManager when used.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterButton : PowerUpButton
{
    [SerializeField]
    private Text count;

    [SerializeField]
    private Image plusButton;

    /// <summary>
    /// Local copy of the balance, loaded by Refresh and changed directly by TakeOne and by outside
    /// callers such as the lose popup.
    /// </summary>
    public int amount;

    void Start()
    {
        Refresh();
    }

    public void ChangePlus(bool show)
    {
        plusButton.GetComponent<Image>().enabled = show;
    }

    public override bool IsAvaiable()
    {
        return Amount() > 0;
    }

    public override void TakeOne()
    {
        CreditsManager.Instance.TakeOne(Power.Get(type));
        amount--;
        UpdateView();
    }

    public override int Amount()
    {
        return amount;
    }

    public override void Refresh()
    {
        amount = CreditsManager.Instance.GetItemBalance(Power.Get(type));
        UpdateView();
    }

    private void UpdateView()
    {
        count.text = amount.ToString();
        // The plus icon shows only at zero or below.
        ChangePlus(amount < 1);
    }

    public void UpdatePowerUpCount()
    {
        count.text = amount.ToString();
        // Hides the plus icon whatever the amount, unlike UpdateView.
        plusButton.GetComponent<Image>().enabled = false;
    }
}

using System;

/// <summary>
/// The hammer booster button; it tells when hammers arrive during play (e.g. a tutorial gift).
/// </summary>
public class HammerButton : BoosterButton
{
    public event Action OnAllGodShow = delegate { };

    void Start()
    {
        // The count at the start of a level is not news.
        base.Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (amount > 0)
        {
            OnAllGodShow();
        }
    }
}

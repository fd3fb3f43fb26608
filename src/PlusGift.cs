/// <summary>
/// Applying the gift calls PlusShots, as RandomGift does when it picks 0.
/// </summary>
public class PlusGift : Gift
{
    public override void Apply()
    {
        PlusShots();
    }
}

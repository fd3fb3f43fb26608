/// <summary>
/// Applying the gift calls TurnBullet(37), one of RandomGift's three bullet choices.
/// </summary>
public class PlazmaGift : Gift
{
    public override void Apply()
    {
        TurnBullet(37);
    }
}

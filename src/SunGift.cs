/// <summary>
/// Applying the gift calls TurnBullet(38), another of RandomGift's bullet choices.
/// </summary>
public class SunGift : Gift
{
    public override void Apply()
    {
        TurnBullet(38);
    }
}

/// <summary>
/// A gift that turns the bullet in hand, or else the waiting one, into bubble id 18.
/// </summary>
public class FireGift : Gift
{
    public override void Apply()
    {
        TurnBullet(18);
    }
}

/// <summary>
/// One of the other gifts: +2 shots, or a sun, plasma or fire bullet.
/// </summary>
public class RandomGift : Gift
{
    public override void Apply()
    {
        int pick = UnityEngine.Random.Range(0, 4);
        if (pick == 0)
        {
            PlusShots();
        }
        else
        {
            TurnBullet(new int[] { 38, 37, 18 }[pick - 1]);
        }
    }
}

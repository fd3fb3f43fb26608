/// <summary>
/// Given when a shot touches it or a neighbour pops (found by name: "_SunGift" is SunGift).
/// </summary>
public abstract class Gift : Bubble
{
    public abstract void Apply();

    public override void Kill()
    {
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxGift);
        base.Kill();
    }

    protected void PlusShots()
    {
        FindObjectOfType<ShootController>().ManageShoots(2);
        TextAnimationController.ins.PlusAnimation(transform.position);
    }

    /// <summary>
    /// Turns the bullet in hand (or the waiting one) into the bubble of this id.
    /// </summary>
    protected void TurnBullet(int id)
    {
        ShootController shooter = FindObjectOfType<ShootController>();
        BubbleHolder bullet = shooter.GetLoadedBubble();
        if (bullet == null)
        {
            bullet = shooter._waitingBubble;
        }
        if (bullet == null)
        {
            return;
        }
        bullet.SetBubble(id, true);
        shooter._shootArrow.UpdateDotColor(bullet.TheBubble);
    }
}

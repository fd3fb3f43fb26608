/// <summary>
/// A shot that touches it costs two shots.
/// </summary>
public class Death : Bubble
{
    public void Apply()
    {
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxDeathExplosion);
        FindObjectOfType<ShootController>().ManageShoots(-2);
        TextAnimationController.ins.MinusAnimation(transform.position);
    }
}

/// <summary>
/// Counted by BubbleDestroyer when it leaves the board; shows a gem face.
/// </summary>
public class Gem : Colored
{
    public override void Kill()
    {
        base.Kill();
        ShowGem();
    }

    public override void Drop()
    {
        base.Drop();
        ShowGem();
    }

    private void ShowGem()
    {
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxTreasurePoped);
        GemController.CreateGemFace(transform.position, color);
    }
}

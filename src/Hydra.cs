/// <summary>
/// A shot that touches it drains the god meters.
/// </summary>
public class Hydra : Bubble
{
    public void Apply()
    {
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxHydraAttack);
        for (int c = (int)Colored.Color.BLUE; c <= (int)Colored.Color.RED; c++)
        {
            GodButton button = GodButtonOf((Colored.Color)c);
            if (button != null)
            {
                button.SetEmpty();
            }
        }
    }
}

/// <summary>
/// Fills its colour's god meter by a flask when it leaves the board, unless it was part of a combo.
/// </summary>
public class FlaskFill : Colored
{
    public bool ignoreFlask;

    public override void Kill()
    {
        base.Kill();
        Fill();
    }

    public override void Drop()
    {
        base.Drop();
        Fill();
    }

    private void Fill()
    {
        GodButton button = GodButtonOf(color);
        if (!ignoreFlask && button != null)
        {
            button.AddFlask();
        }
    }
}

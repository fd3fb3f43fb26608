/// <summary>
/// Takes a flask from its colour's god meter when it leaves the board.
/// </summary>
public class FlaskDeplete : Colored
{
    public override void Kill()
    {
        base.Kill();
        Deplete();
    }

    public override void Drop()
    {
        base.Drop();
        Deplete();
    }

    private void Deplete()
    {
        GodButton button = GodButtonOf(color);
        if (button != null)
        {
            button.TakeFlask();
        }
    }
}

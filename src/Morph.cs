/// <summary>
/// Changes to the next colour after every landed shot.
/// </summary>
public class Morph : Colored
{
    public override void OnShootEnd()
    {
        SetColor((Color)((int)color % 4 + 1));
    }
}

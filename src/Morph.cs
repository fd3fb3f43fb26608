// Changes to the next colour after every landed shot.
public class Morph : Colored
{
	protected override string KindCode()
	{
		return "m";
	}

	public override void OnShootEnd()
	{
		SetColor((Color)((int)color % 4 + 1));
	}
}

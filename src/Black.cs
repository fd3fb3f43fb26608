// Goes with a shot that touches it.
public class Black : Bubble
{
	public void Apply()
	{
		Touch();
	}
}

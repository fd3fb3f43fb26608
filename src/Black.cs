/// <summary>
/// Goes with a shot that touches it.
/// </summary>
public class Black : Bubble
{
    public void Apply()
    {
        Touch();
    }
}

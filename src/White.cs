/// <summary>
/// Goes with a shot that touches it, and with a neighbour that pops.
/// </summary>
public class White : Bubble
{
    public void Apply()
    {
        Touch();
    }
}

/// <summary>
/// Leaving the board opens the board's chains.
/// </summary>
public class Lock : Colored
{
    /// <summary>
    /// The base removal runs first, then the chains open.
    /// </summary>
    public override void Kill()
    {
        base.Kill();
        OpenChains();
    }

    public override void Drop()
    {
        base.Drop();
        OpenChains();
    }

    private void OpenChains()
    {
        // Scans the whole board; Open returns early for chains that are already open.
        foreach (BubbleHolder holder in FindObjectOfType<BubbleBoard>().getBubbleList())
        {
            if (holder != null && holder.TheBubble is Chain)
            {
                (holder.TheBubble as Chain).Open();
            }
        }
    }
}

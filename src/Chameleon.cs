/// <summary>
/// Becomes a plain bubble of the colour of a neighbour that pops.
/// </summary>
public class Chameleon : Bubble
{
    public void ChameleonToBubble(BubbleHolder self, BubbleHolder killed)
    {
        Colored.Color killedColor = killed.TheBubble.GetColor();
        if (killedColor != Colored.NONE)
        {
            self.SetBubble((int)killedColor, true);
        }
    }
}

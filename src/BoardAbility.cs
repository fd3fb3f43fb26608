using System.Collections.Generic;

/// <summary>
/// A board bubble carrying a power that fires when a shot or a chained blast reaches it.
/// </summary>
public class BoardAbility : Bubble
{
    public bool IsAddedToRange;
    public bool IsAddedToEmulation;

    public DestroyRange ApplyAbility(BubbleHolder self, List<BubbleHolder> board)
    {
        IsAddedToRange = true;
        GetPower().StartPower();
        return GetPower().Apply(self, board) ?? DestroyRange.Empty();
    }

    public List<BubbleHolder> ApplyAbilityEmulation(BubbleHolder self, List<BubbleHolder> board)
    {
        IsAddedToEmulation = true;
        return GetPower().ApplyEmulation(self, board);
    }
}

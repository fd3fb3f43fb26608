/*
 * Implements the red god blast. GetKillList collects killable bubbles in a fixed hex pattern up to
 * two cells around the god, testing each cell through TryGetBubbleFromPosition and IsShoodKill.
 * Apply adds the god itself, plays the sound, sets the kill animation and gives each bubble a
 * delay that grows with column distance. ApplyEmulation marks the same bubbles without sound or
 * delays. IncludedInRange is a separate rounded-square range test.
 */
using System.Collections.Generic;
using UnityEngine;

public class RedDwarfGod : SpecialAbility
{
    public override DestroyRange Apply(BubbleHolder bubbleHolder, List<BubbleHolder> boardBubbles, int _time = -1)
    {
        // A call with _time of zero returns null with no sound or marking. Any other value,
        // including the default -1, runs the blast.
        if (_time == 0)
        {
            return null;
        }
        
        AudioHelper.CreatePlayAudioObject (BaseManager.GetInstance().sfxRedGod);

        int multiplier = 2;

        List<BubbleHolder> killList = GetKillList(bubbleHolder, boardBubbles);
        DestroyRange destroyRange = new DestroyRange(killList, dropDelay: 0.5f);

        killList.Add(bubbleHolder);

        foreach (BubbleHolder bubble in killList)
        {
            // The delay is twice the column distance from the god, so the blast spreads sideways.
            // Example: a god at X=5 and a bubble at X=7 give 4, and the god itself gets 0.
            bubble.dieDelayCount = Mathf.Abs(bubbleHolder.Position.GetX() - bubble.Position.GetX());
            bubble.dieDelayCount *= multiplier;

            bubble.TheBubble.SetKillAnim ("RedGodPower");
            bubble.markedToKill = true;
        }

        return destroyRange;
    }

    public override void Activate()
    {
        base.Activate();
        // Hides the parent's sprite after the base activation has run.
        transform.parent.GetComponent<SpriteRenderer>().enabled = false;
    }

    public override List<BubbleHolder> ApplyEmulation(BubbleHolder bubbleHolder, List<BubbleHolder> boardBubbles)
    {
        List<BubbleHolder> killList = GetKillList(bubbleHolder, boardBubbles);

        killList.Add(bubbleHolder);

        foreach (BubbleHolder bubble in killList)
        {
            // Marks the same bubbles Apply would, so even the emulation changes their markedToKill
            // state.
            bubble.markedToKill = true;
        }

        return killList;
    }

    public bool IncludedInRange(BubbleHolder thisBubble, BubbleHolder checkBubble)
    {
        int thisx = thisBubble.Position.GetX();
        int thisy = thisBubble.Position.GetY();
        int checkx = checkBubble.Position.GetX();
        int checky = checkBubble.Position.GetY();
        int radius = 3;

        // Tests a superellipse of exponent 4 and radius 3 against 81. Example: offset (2,2) gives
        // 32 and is inside, (3,0) gives 81 and is inside, and (3,1) gives 82 and is outside.
        return System.Math.Pow(checkx - thisx, 4) + System.Math.Pow(checky - thisy, 4) <= System.Math.Pow(radius, 4);

    }

    List<BubbleHolder> GetKillList(BubbleHolder holder, List<BubbleHolder> boardBubbles)
    {
        List<BubbleHolder> killedBubbles = new List<BubbleHolder>();

        int X = holder.Position.GetX();
        int Y = holder.Position.GetY();

        int offset = 0;

        // Rows shift alternately, so neighbours in adjacent rows lie toward lower X on even rows
        // and higher X on odd rows. Example: Y=4 and X=5 give offset -1, so row 5 is checked at X
        // 5, 3, 4 and 6.
        if (Y % 2 == 0)
        {
            offset = -1;
        }
        else
        {
            offset = 1;
        }

        // Rows two away check the three columns centred on X, and row Y checks two cells on each
        // side. The god's own cell is never checked here.
        TryGetBubbleFromPosition(new Position(X, Y + 2), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X - 1, Y + 2), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X + 1, Y + 2), boardBubbles, killedBubbles);

        TryGetBubbleFromPosition(new Position(X, Y + 1), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X + offset + offset, Y + 1), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X + (offset), Y + 1), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X - (offset), Y + 1), boardBubbles, killedBubbles);

        TryGetBubbleFromPosition(new Position(X + 1, Y), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X + 2, Y), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X - 1, Y), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X - 2, Y), boardBubbles, killedBubbles);

        TryGetBubbleFromPosition(new Position(X, Y - 1), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X + offset + offset, Y - 1), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X + offset, Y - 1), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X - offset, Y - 1), boardBubbles, killedBubbles);

        TryGetBubbleFromPosition(new Position(X, Y - 2), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X - 1, Y - 2), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X + 1, Y - 2), boardBubbles, killedBubbles);

        return killedBubbles;
    }

    public void TryGetBubbleFromPosition(Position pos, List<BubbleHolder> boardBubles, List<BubbleHolder> listToKill)
    {
        foreach (BubbleHolder h in boardBubles)
        {
            // All matching holders at the position are added, not only the first.
            if (h.Position.GetY() == pos.GetY() && h.Position.GetX() == pos.GetX() && IsShoodKill(h.TheBubble))
            {
                listToKill.Add(h);
            }
        }
    }

    bool IsShoodKill(Bubble bubble)
    {
        // Plain coloured bubbles and the listed special kinds qualify, while a Chain qualifies
        // only once opened.
        return (bubble is Colored && !(bubble is Chain))
            || bubble is Chameleon
            || bubble is BoardAbility
            || bubble is White
            || bubble is Black
            || bubble is Hydra
            || bubble is Gift
            || bubble is Death
            || (bubble is Chain && (bubble as Chain).state == CageState.OPENED);
    }
}

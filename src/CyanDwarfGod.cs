/*
 * Special ability that clears the column of the bubble it sits in, but only of colorless or Chain
 * bubbles that are none of the exempt types listed in IsKillable. Apply plays a sound, hides the
 * ability bubble, marks each match to die and returns the matches with the ability bubble, whose
 * own delay is 40. ApplyEmulation returns the same set without sound, visuals or delays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CyanDwarfGod : SpecialAbility
{
    public override DestroyRange Apply(BubbleHolder holder, List<BubbleHolder> boardBubbles, int _time = 2)
    {
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxCyanGod);
        holder.TheBubble.GetComponent<SpriteRenderer>().enabled = false;
        List<BubbleHolder> killList = new List<BubbleHolder>();
        killList.Add(holder);
        // Column index of the ability; IsKillable compares each board bubble's X with it.
        int xPos = holder.Position.GetX();
        foreach (BubbleHolder item in boardBubbles)
        {
            if (killList.Contains(item))
                continue;
            if (item == holder)
                continue;
            if (IsKillable(item, xPos))
            {
                item.dieDelayCount = (Mathf.Abs(holder.Position.GetX() - item.Position.GetX()));
                item.dieDelayCount *= 2;
                item.markedToKill = true;
                killList.Add(item);
            }
        }

        holder.dieDelayCount = 40;
        holder.markedToKill = true;

        // Uses DestroyRange's remaining defaults, unlike the row ability, which passes 0 and 1.2.
        return new DestroyRange(killList);
    }

    public override List<BubbleHolder> ApplyEmulation(BubbleHolder bubbleHolder, List<BubbleHolder> boardBubbles)
    {
        List<BubbleHolder> killList = new List<BubbleHolder>();
        killList.Add(bubbleHolder);

        foreach (BubbleHolder item in boardBubbles)
        {
            if (killList.Contains(item))
                continue;
            if (item == bubbleHolder)
                continue;

            if (IsKillable(item, bubbleHolder.Position.GetX()))
            {
                // Only the items are marked here; the holder is listed first but left unmarked.
                item.markedToKill = true;
                killList.Add(item);
            }
        }
        return killList;
    }

    public override void Activate()
    {
        base.Activate();
        base.transform.parent.GetComponent<SpriteRenderer>().enabled = false;
    }

    private bool IsKillable(BubbleHolder b, int xPos)
    {
        // The bubble must match the column and be colorless or a Chain, and it must not be a
        // Chameleon, BoardAbility, White, Black, Hydra, Gift or Death. A colored non-Chain bubble
        // never qualifies, and Chains qualify whatever their state.
        return (xPos == b.Position.GetX()
            && (b.TheBubble.GetColor() == Colored.NONE || b.TheBubble is Chain)
            && !(b.TheBubble is Chameleon)
            && !(b.TheBubble is BoardAbility)
            && !(b.TheBubble is White)
            && !(b.TheBubble is Black)
            && !(b.TheBubble is Hydra)
            && !(b.TheBubble is Gift)
            && !(b.TheBubble is Death));

    }
}

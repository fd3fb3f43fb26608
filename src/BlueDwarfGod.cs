/*
 * Special ability that clears the row of the bubble it sits in. Apply plays a sound, hides the
 * ability bubble and marks each qualifying bubble in that row to die, with a delay that grows with
 * its column distance; the ability bubble itself gets a delay of 40. ApplyEmulation picks the same
 * set without sound, visuals or delays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BlueDwarfGod : SpecialAbility
{
    public override DestroyRange Apply(BubbleHolder holder, List<BubbleHolder> boardBubbles, int _time = 2)
    {
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxBlueGod);
        holder.TheBubble.GetComponent<SpriteRenderer>().enabled = false;

        List<BubbleHolder> killList = new List<BubbleHolder>();
        killList.Add(holder);
        int yPos = holder.Position.GetY();
        int timeSpace = 2;
        foreach (BubbleHolder item in boardBubbles)
        {
            if (killList.Contains(item))
                continue;
            if (item == holder)
                continue;
            if (IsKillable(item, yPos))
            {
                // The delay is twice the column distance, so the row clears outward from the
                // ability: an item at x 7 next to a holder at x 3 gets 4 × 2 = 8.
                item.dieDelayCount = (Mathf.Abs(holder.Position.GetX() - item.Position.GetX()));
                item.dieDelayCount *= timeSpace;
                item.markedToKill = true;
                killList.Add(item);
            }
        }
        holder.dieDelayCount = 40;
        holder.markedToKill = true;

        return new DestroyRange(killList, 0f, 1.2f);
    }

    public override List<BubbleHolder> ApplyEmulation(BubbleHolder bubbleHolder, List<BubbleHolder> boardBubbles)
    {
        List<BubbleHolder> killList = new List<BubbleHolder>();
        killList.Add(bubbleHolder);
        int yPos = bubbleHolder.Position.GetY();
        foreach (BubbleHolder item in boardBubbles)
        {
            if (killList.Contains(item))
                continue;
            if (item == bubbleHolder)
                continue;

            if (IsKillable(item, yPos))
            {
                // Only items are marked here; the holder is returned but left unmarked, and no
                // delays are set.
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

    private bool IsKillable(BubbleHolder b, int yPos)
    {
        // A bubble must be in the same row. A non-Chain bubble with a color always qualifies. A
        // colorless bubble qualifies only if it is a Chameleon, BoardAbility, White, Black, Hydra,
        // Gift or Death. A Chain that is none of those types qualifies only when its state is
        // OPENED.
        return (yPos == b.Position.GetY()
            && (!((b.TheBubble.GetColor() == Colored.NONE || b.TheBubble is Chain)
                && !(b.TheBubble is Chameleon)
                && !(b.TheBubble is BoardAbility)
                && !(b.TheBubble is White)
                && !(b.TheBubble is Black)
                && !(b.TheBubble is Hydra)
                && !(b.TheBubble is Gift)
                && !(b.TheBubble is Death))
            || (b.TheBubble is Chain && (b.TheBubble as Chain).state == CageState.OPENED)));
    }
}

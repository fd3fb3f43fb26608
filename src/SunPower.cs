/*
 * Implements a one-shot sun blast. The first Apply hides the sun bubble and plays the red god
 * sound. It then marks killable bubbles in a small hex pattern around the sun to die, with delays
 * that grow with column distance. After that, isActive makes every later call return null.
 * getKillList gathers the pattern through TryGetBubbleFromPosition, which already filters by
 * IsKillable, and ApplyEmulation marks that pattern without sound or delays.
 */
using System.Collections.Generic;
using UnityEngine;

public class SunPower : SpecialAbility
{
    /// <summary>
    /// Set by the first Apply and never cleared here, so the blast runs once per component.
    /// </summary>
    public bool isActive;

    public override DestroyRange Apply(BubbleHolder sunBubbleHolder, List<BubbleHolder> boardBubbles, int _time = 2)
    {
        if (isActive)
        {
            return null;
        }

        sunBubbleHolder.TheBubble.GetComponent<SpriteRenderer>().enabled = false;
        AudioHelper.CreatePlayAudioObject (BaseManager.GetInstance().sfxRedGod);
        int multiplier = 2;

        List<BubbleHolder> killList = getKillList(sunBubbleHolder, boardBubbles);
        // getKillList already ends with the sun holder, so the list passed on holds it twice.
        killList.Add(sunBubbleHolder);

        foreach (BubbleHolder bubble in killList)
        {
            // Only the sun holder can fail this check, because every other entry was filtered by
            // IsKillable when it was collected.
            if (!IsKillable(bubble))
            {
                continue;
            }
            
            bubble.dieDelayCount = Mathf.Abs(sunBubbleHolder.Position.GetX() - bubble.Position.GetX());
            bubble.dieDelayCount *= multiplier;
            bubble.TheBubble.SetKillAnim("RedGodPower");
            bubble.markedToKill = true;
        }

        isActive = true;

        // Set after the loop so it overrides the zero-distance delay the loop may give the sun
        // holder, keeping it alive for its own removal.
        sunBubbleHolder.dieDelayCount = 20;
        return new DestroyRange(killList, dropDelay: 1.2f);
    }

    public void TryGetBubbleFromPosition(Position pos, List<BubbleHolder> boardBubles, List<BubbleHolder> listToKill)
    {
        foreach (BubbleHolder h in boardBubles)
        {
            if (h.Position.GetY() == pos.GetY() && h.Position.GetX() == pos.GetX() && IsKillable(h))
            {
                listToKill.Add(h);
            }
        }
    }

    public override void StartIdleAnimation()
    {
        _spriteRenderer.enabled = true;
        _animator.enabled = true;
        _animator.Play("BaseGodIdle");
    }

    public override List<BubbleHolder> ApplyEmulation(BubbleHolder bubbleHolder, List<BubbleHolder> boardBubbles)
    {
        List<BubbleHolder> killList = getKillList(bubbleHolder, boardBubbles);

        foreach (BubbleHolder bubble in killList)
        {
            if (IsKillable(bubble))
            {
                bubble.markedToKill = true;
            }
        }
        // Returns the whole pattern including the holder, which is marked only if it is itself
        // killable.
        return killList;
    }

    List<BubbleHolder> getKillList(BubbleHolder holder, List<BubbleHolder> boardBubbles)
    {
        List<BubbleHolder> killedBubbles = new List<BubbleHolder>();

        int X = holder.Position.GetX();
        int Y = holder.Position.GetY();

        int offset = 0;

        // Example: Y=3 and X=4 give offset 1. Rows 2 and 4 are then checked at X 4 and 5, rows 1
        // and 5 at X 4, and row 3 at X 2, 3, 5 and 6.
        if (Y % 2 == 0)
        {
            offset = -1;
        }
        else
        {
            offset = 1;
        }

        TryGetBubbleFromPosition(new Position(X, Y + 1), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X + offset, Y + 1), boardBubbles, killedBubbles);

        TryGetBubbleFromPosition(new Position(X, Y + 2), boardBubbles, killedBubbles);

        TryGetBubbleFromPosition(new Position(X, Y - 1), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X + offset, Y - 1), boardBubbles, killedBubbles);

        TryGetBubbleFromPosition(new Position(X, Y - 2), boardBubbles, killedBubbles);

        TryGetBubbleFromPosition(new Position(X + 1, Y), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X + 2, Y), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X - 1, Y), boardBubbles, killedBubbles);
        TryGetBubbleFromPosition(new Position(X - 2, Y), boardBubbles, killedBubbles);

        // The holder is added without the IsKillable check.
        killedBubbles.Add(holder);

        return killedBubbles;
    }

    bool IsKillable(BubbleHolder b)
    {
        // Any bubble whose colour is not NONE counts unless it is a Chain, and Chains count only
        // when opened.
        return (b.TheBubble.GetColor() != Colored.NONE && !(b.TheBubble is Chain))
            || b.TheBubble is Chameleon
            || b.TheBubble is BoardAbility
            || b.TheBubble is White
            || b.TheBubble is Black
            || b.TheBubble is Hydra
            || b.TheBubble is Gift
            || b.TheBubble is Death
            || (b.TheBubble is Chain && (b.TheBubble as Chain).state == CageState.OPENED);
    }
}

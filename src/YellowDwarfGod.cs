/*
 * Implements the yellow god. It takes a colour from the shot bubble or the god's linked bubbles
 * and destroys every visible bubble of that colour, plus every opened Chain. Apply includes the
 * god itself, sets no delay and uses the yellow explosion animation. ApplyEmulation returns the
 * same targets without the god and without marking anything.
 */
using System.Collections.Generic;

public class YellowDwarfGod : SpecialAbility
{
    public override DestroyRange Apply(BubbleHolder bubbleHolder, List<BubbleHolder> boardBubbles, int _time = -1)
    {
        AudioHelper.CreatePlayAudioObject (BaseManager.GetInstance().sfxYellowGod);
        DestroyRange union = DestroyRange.Empty();

        union.Bubbles.Add(bubbleHolder);
        // With no linked bubbles, only the god is returned, even if a coloured bubble was shot.
        if (bubbleHolder.linkedBubbles.Count == 0) { return union; }

        Colored.Color c = Colored.NONE;
        if (bubbleHolder.ShootedBubble != null && bubbleHolder.ShootedBubble.TheBubble is Colored)
        {
            c = bubbleHolder.ShootedBubble.TheBubble.GetColor();
        }
        else
        {
            // Takes the first linked bubble whose colour is not NONE. If all of them are NONE, c
            // ends as NONE and nothing else is destroyed.
            foreach (BubbleHolder other in bubbleHolder.linkedBubbles)
            {

                c = other.TheBubble.GetColor();
                if (!c.Equals(Colored.NONE))
                {
                    break;
                }
            }
        }

        if (!c.Equals(Colored.Color.NONE))
        {
            foreach (BubbleHolder other in boardBubbles)
            {
                // Opened Chains match regardless of colour or visibility. Other bubbles must match
                // c, not be Chains, and be visible to a camera.
                if (
               (c == other.TheBubble.GetColor() && !(other.TheBubble is Chain) && other.GetComponent<UnityEngine.Renderer>().isVisible)
               || (other.TheBubble is Chain && (other.TheBubble as Chain).state == CageState.OPENED)
                )
                {
                    other.dieDelayCount = 0;
                    union.Bubbles.Add(other);
                    other.TheBubble.SetKillAnim ("YellowGodExplosion");
                    other.markedToKill = true;
                }
            }
        }

        return union;
    }

    public override List<BubbleHolder> ApplyEmulation(BubbleHolder bubbleHolder, List<BubbleHolder> boardBubbles)
    {
        List<BubbleHolder> killedBubbles = new List<BubbleHolder>();

        Colored.Color c = Colored.NONE;
        if (bubbleHolder.ShootedBubble != null && bubbleHolder.ShootedBubble.TheBubble is Colored)
        {
            c = bubbleHolder.ShootedBubble.TheBubble.GetColor();
        }
        else
        {
            // Unlike Apply, there is no early return for an empty linked list, so c stays NONE
            // unless the shot bubble supplies a colour.
            foreach (BubbleHolder other in bubbleHolder.linkedBubbles)
            {
                c = other.TheBubble.GetColor();
                if (!c.Equals(Colored.NONE))
                {
                    break;
                }
            }
        }

        if (!c.Equals(Colored.Color.NONE))
        {
            foreach (BubbleHolder other in boardBubbles)
            {
                // && binds tighter than ||, so this tests the same two cases as Apply.
                if (c == other.TheBubble.GetColor()
                    && !(other.TheBubble is Chain)
                    && other.GetComponent<UnityEngine.Renderer>().isVisible
                    || (other.TheBubble is Chain && (other.TheBubble as Chain).state == CageState.OPENED))
                {
                    killedBubbles.Add(other);
                }
            }
        }

        return killedBubbles;
    }
}

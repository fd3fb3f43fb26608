/*
 * Implements the green god ability. Apply plays its explosion animation and sound and hides its
 * own sprite. It then starts a delayed recolour coroutine on each eligible bubble in the three
 * columns around the god and the three rows with greater Y. Apply reports only the god's holder as
 * destroyed, while ApplyEmulation returns the bubbles that would be recoloured. Clip names depend
 * on ballColor, which OnEnable reads from the parent bubble.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GreenDwarfGod : SpecialAbility
{
    /// <summary>
    /// Colour of the parent bubble, captured in OnEnable and used only to choose the animation clip
    /// prefix.
    /// </summary>
    Colored.Color ballColor;

    public override DestroyRange Apply(BubbleHolder bubbleHolder, List<BubbleHolder> boardBubbles, int _time = -1)
    {
        StartExplosionAnimation();
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxGreenGod);
        // A delay of 20 keeps the god bubble alive while the explosion plays, and its sprite is
        // hidden at once so only the animation shows.
        bubbleHolder.dieDelayCount = 20;
        bubbleHolder.TheBubble.GetComponent<SpriteRenderer>().enabled = false;

        int posX = bubbleHolder.Position.GetX();
        int posY = bubbleHolder.Position.GetY();

        foreach (BubbleHolder neighbor in boardBubbles)
        {
            if (neighbor.TheBubble is Chain)
            {
                if((neighbor.TheBubble as Chain).state != CageState.OPENED)
                {
                    continue;
                }
            }
            // Colourless bubbles are skipped unless they are Chameleons, and Gems are always
            // skipped, so neither is recoloured.
            if ((neighbor.TheBubble.GetColor() == Colored.NONE && !(neighbor.TheBubble is Chameleon)) || neighbor.TheBubble is Gem)
            {
                continue;
            }

            // Example: a god at (5,2) reaches rows 3 to 5 in columns 4 to 6, which is at most nine
            // cells.
            bool toFourHexBelow = (neighbor.Position.GetY() - posY > 0 && neighbor.Position.GetY() - posY < 4);
            bool nearColumn = (neighbor.Position.GetX() - posX == 0 || neighbor.Position.GetX() - posX == 1 || neighbor.Position.GetX() - posX == -1);
            if (toFourHexBelow)
            {
                if (nearColumn)
                {
                    // The coroutine runs on the neighbour's own component and receives the god
                    // holder's ID as the new bubble id or colour.
                    neighbor.StartCoroutine(ChangeBubble(neighbor, bubbleHolder.ID));
                }
            }
        }

        List<BubbleHolder> killedBubbles = new List<BubbleHolder>();
        killedBubbles.Add(bubbleHolder);
        return new DestroyRange(killedBubbles, 0f, 0.5f);
    }

    public override List<BubbleHolder> ApplyEmulation(BubbleHolder bubbleHolder, List<BubbleHolder> boardBubbles)
    {
        int posX = bubbleHolder.Position.GetX();
        int posY = bubbleHolder.Position.GetY();

        List<BubbleHolder> killedBubbles = new List<BubbleHolder>();

        foreach (BubbleHolder bubble in boardBubbles)
        {
            if (bubble.TheBubble is Chain)
            {
                if ((bubble.TheBubble as Chain).state != CageState.OPENED)
                {
                    continue;
                }
            }
            // Unlike Apply, every colourless bubble is skipped here, Chameleons included.
            if (bubble.TheBubble.GetColor() == Colored.NONE || bubble.TheBubble is Gem)
            {
                continue;
            }

            bool toFourHexBelow = (bubble.Position.GetY() - posY > 0 && bubble.Position.GetY() - posY < 4);
            bool nearColumn = (bubble.Position.GetX() - posX == 0 || bubble.Position.GetX() - posX == 1 || bubble.Position.GetX() - posX == -1);
            if (toFourHexBelow)
            {
                if (nearColumn)
                {
                    killedBubbles.Add(bubble);
                }
            }
        }

        return killedBubbles;
    }

    private IEnumerator ChangeBubble(BubbleHolder bubbleHolder, int ID)
    {
        yield return new WaitForSeconds(0.5f);
        // These kinds keep their own type and only take the new colour, with ID cast to a colour.
        // Any other bubble is replaced through SetBubble.
        if (bubbleHolder.TheBubble is FlaskFill ||
           bubbleHolder.TheBubble is Caged ||
           bubbleHolder.TheBubble is Lock)
        {
            bubbleHolder.TheBubble.SetColor((Colored.Color)ID);
        }
        else
        {
            bubbleHolder.SetBubble(ID, false);
        }
    }

    public void OnEnable()
    {
        ballColor = transform.parent.GetComponent<Bubble>().GetColor();
        StartIdleAnimation();
    }

    public override void StartIdleAnimation()
    {
        _spriteRenderer.enabled = true;
        _animator.enabled = true;
        _animator.Play(string.Format("{0}GreenGod", GetAnimationName()));
    }

    public void StartExplosionAnimation()
    {
        _animator.Play(string.Format("{0}GreenGodExplosion", GetAnimationName()));
    }

    /// <summary>
    /// Maps the four base colours to a clip prefix and returns an empty string for any other
    /// colour, so the clips become plain GreenGod and GreenGodExplosion. Example: RED gives
    /// RedGreenGod.
    /// </summary>
    public string GetAnimationName()
    {
        if (ballColor == (Colored.Color.GREEN))
        { return "Green"; }

        if (ballColor == (Colored.Color.RED))
        { return "Red"; }

        if (ballColor == (Colored.Color.YELLOW))
        { return "Yellow"; }

        if (ballColor == (Colored.Color.BLUE))
        { return "Blue"; }

        return string.Empty;
    }
}

using UnityEngine;

/// <summary>
/// A bubble with a colour; the colour's value is the id of the plain bubble of that colour.
/// </summary>
public class Colored : Bubble
{
    public enum Color
    {
        NONE = 0,
        BLUE = 1,
        GREEN = 2,
        YELLOW = 3,
        RED = 4
    }

    public const Color NONE = Color.NONE;

    public Color color;

    public override Color GetColor()
    {
        return color;
    }

    /// <summary>
    /// A recolour (not the first colouring at creation) turns the holder into the same kind in the new colour.
    /// </summary>
    public override void SetColor(Color newColor)
    {
        bool recolor = color != NONE && color != newColor;
        color = newColor;
        if (recolor)
        {
            SetCode("bgyr"[(int)color - 1] + Code().Substring(1));
        }
    }

    /// <summary>
    /// The holder's code, e.g. "gk" for a green closed cage.
    /// </summary>
    protected string Code()
    {
        return BubbleFactory.IdDict[Holder.ID];
    }

    /// <summary>
    /// Sets the sprite and the holder's ID to another code.
    /// </summary>
    protected void SetCode(string code)
    {
        foreach (var pair in BubbleFactory.IdDict)
        {
            if (pair.Value == code)
            {
                Holder.ID = pair.Key;
            }
        }
        Renderer.sprite = Holder.bubbleFactory.GetSprite(code);
    }

    /// <summary>
    /// Third code letter: "l" leans the sprite left, "r" right.
    /// </summary>
    public void SetSpriteRotation(string fullCode)
    {
        string dir = fullCode.Length > 2 ? fullCode.Substring(2, 1) : string.Empty;
        float angle = dir == "l" ? 60f : (dir == "r" ? -60f : 0f);
        transform.localRotation = Quaternion.Euler(0f, 0f, angle);
    }
}

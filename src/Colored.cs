using UnityEngine;

// A bubble with a colour; the colour's value is the id of the plain bubble of that colour.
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

	// A recolour (not the first colouring at creation) turns the holder into the same kind in the new colour.
	public override void SetColor(Color newColor)
	{
		bool recolor = color != NONE && color != newColor;
		color = newColor;
		if (recolor)
		{
			Refresh();
		}
	}

	// The second letter of this kind's code ("" for plain bubbles).
	protected virtual string KindCode()
	{
		return string.Empty;
	}

	// Sets the sprite and the holder's ID to this kind's code in its colour.
	protected void Refresh()
	{
		string code = "bgyr"[(int)color - 1] + KindCode();
		BubbleHolder holder = Holder;
		foreach (var pair in BubbleFactory.IdDict)
		{
			if (pair.Value == code)
			{
				holder.ID = pair.Key;
			}
		}
		Renderer.sprite = holder.bubbleFactory.GetSprite(code);
	}

	// Third code letter: "l" leans the sprite left, "r" right.
	public void SetSpriteRotation(string fullCode)
	{
		string dir = fullCode.Length > 2 ? fullCode.Substring(2, 1) : string.Empty;
		float angle = dir == "l" ? 60f : (dir == "r" ? -60f : 0f);
		transform.localRotation = Quaternion.Euler(0f, 0f, angle);
	}
}

/*
 * Builds bubble objects from short type codes. Static tables map each numeric id to a code and
 * back, and map a code's second character to the Bubble component type to attach.
 * CreateBulletBubble and CreateBubbleAt instantiate a holder prefab and place it. They then call
 * CreateBubble, which gives the holder the Bubble component, sprite, colour and rotation that
 * match the code. Sprites are looked up by id, so element id − 1 of bubbleSprites must belong to
 * that id.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BubbleFactory : MonoBehaviour
{
	public GameObject bubbleHolderPrefab;
	public GameObject bubblePrefab;
	/// <summary>
	/// Indexed by id − 1, so it needs an entry for every id in IdDict, up to 53.
	/// </summary>
	public Sprite[] bubbleSprites;

	public static Dictionary<int, string> IdDict = new Dictionary<int, string>();
	private static Dictionary<string, int> CodeDict = new Dictionary<string, int>();
	private static Dictionary<string, System.Type> TypeDict = new Dictionary<string, System.Type>();

	#region Initialization

	private float reduceY;
	static BubbleFactory()
	{
		IdDict.Add(1, "b");
		IdDict.Add(2, "g");
		IdDict.Add(3, "y");
		IdDict.Add(4, "r");
		IdDict.Add(5, "bm");
		IdDict.Add(6, "gm");
		IdDict.Add(7, "ym");
		IdDict.Add(8, "rm");
		IdDict.Add(9, "bg");
		IdDict.Add(10, "gg");
		IdDict.Add(11, "yg");
		IdDict.Add(12, "rg");
		IdDict.Add(13, "ss");
		IdDict.Add(14, "sb");
		IdDict.Add(15, "st");
		IdDict.Add(16, "sc");
		IdDict.Add(17, "sr");
		IdDict.Add(18, "sf");
		IdDict.Add(19, "bw");
		IdDict.Add(20, "bz");
		IdDict.Add(21, "bp");
		IdDict.Add(22, "gp");
		IdDict.Add(23, "yp");
		IdDict.Add(24, "rp");
		IdDict.Add(25, "bd");
		IdDict.Add(26, "gd");
		IdDict.Add(27, "yd");
		IdDict.Add(28, "rd");
		IdDict.Add(29, "bk");
		IdDict.Add(30, "gk");
		IdDict.Add(31, "yk");
		IdDict.Add(32, "rk");
		IdDict.Add(33, "bo");
		IdDict.Add(34, "go");
		IdDict.Add(35, "yo");
		IdDict.Add(36, "ro");
		IdDict.Add(37, "sv");
		IdDict.Add(38, "su");

		IdDict.Add(39, "bj");
		IdDict.Add(40, "gj");
		IdDict.Add(41, "yj");
		IdDict.Add(42, "rj");

		IdDict.Add(43, "bq");
		IdDict.Add(44, "gq");
		IdDict.Add(45, "yq");
		IdDict.Add(46, "rq");

        IdDict.Add(47, "dh");

		IdDict.Add(48, "_SunGift");
		IdDict.Add(49, "_PlazmaGift");
		IdDict.Add(50, "_FireGift");
		IdDict.Add(51, "_RandomGift");
		IdDict.Add(52, "hi");
		IdDict.Add(53, "_PlusGift");

		// CodeDict is the exact inverse of IdDict, so every code must be unique or Add throws
		// while the type is initialised.
		foreach (var pair in IdDict)
		{
			CodeDict.Add(pair.Value, pair.Key);
		}

		// Keyed by a code's second character. A one-character code such as "b" uses the empty key
		// and becomes Colored, and "bm" looks up "m" for Morph. Both "k" and "o" give Caged, which
		// then reads the full code in SetState.
		TypeDict.Add(string.Empty, typeof(Colored));
		TypeDict.Add("m", typeof(Morph));
		TypeDict.Add("g", typeof(Gem));
		TypeDict.Add("s", typeof(Solid));
		TypeDict.Add("b", typeof(Bounce));
		TypeDict.Add("t", typeof(Titanium));
		TypeDict.Add("c", typeof(Chameleon));
		TypeDict.Add("r", typeof(Rainbow));
		TypeDict.Add("f", typeof(Fireball));
		TypeDict.Add("w", typeof(White));
		TypeDict.Add("z", typeof(Black));
		TypeDict.Add("d", typeof(FlaskDeplete));
		TypeDict.Add("p", typeof(FlaskFill));
		TypeDict.Add("k", typeof(Caged));
		TypeDict.Add("o", typeof(Caged));
		TypeDict.Add("v", typeof(Plazma));
		TypeDict.Add("u", typeof(Sun));
		TypeDict.Add("j", typeof(Lock));
		TypeDict.Add("q", typeof(Chain));
		TypeDict.Add("h", typeof(Death));
		TypeDict.Add("i", typeof(Hydra));
	}
    #endregion

    public Sprite GetSprite(int id)
	{
		return bubbleSprites[id - 1];
	}

	/// <summary>
	/// Accepts a numeric id in text form or a code. Codes longer than two characters without an
	/// underscore are cut to their first two, so only that prefix picks the sprite. For example
	/// "bm" maps through CodeDict to 5 and returns bubbleSprites[4]. Underscore codes are looked up
	/// whole.
	/// </summary>
	public Sprite GetSprite(string ID)
	{
		int code;
		bool isCode = int.TryParse(ID, out code);
		if (!isCode)
		{
			if (ID.Length > 2 && !ID.Contains("_"))
			{
				ID = ID.Substring(0, 2);
			}

			code = CodeDict[ID];
		}

		return bubbleSprites[code - 1];
	}

	public int GetRandomBulletId()
	{
        // The upper bound is exclusive, so this returns the plain colours 1 to 4.
        return Random.Range(1, 5);
	}

	/// <summary>
	/// Spawns the shot bubble 0.4 units below target, tweens it onto target in 0.2 seconds with no
	/// sideways arc, and parents it to the main camera. Its collider starts disabled; AddForce
	/// turns it back on.
	/// </summary>
	public BubbleHolder CreateBulletBubble(int typeId, Transform target)
	{
		// Create the bubble holder object
		GameObject bubbleHolderObj = Instantiate(bubbleHolderPrefab, target.position + new Vector3(0, -0.4f, 0), target.rotation) as GameObject;

		// Creating the bubble template and setting it parent
		BubbleHolder bubbleHolder = bubbleHolderObj.GetComponent<BubbleHolder>();
		bubbleHolder.ID = typeId;

		CreateBubble(bubbleHolderObj, new Position(0, 0, IdDict[typeId]));
		bubbleHolder.gameObject.tag = "flyingbubble";
		// Setup target
		bubbleHolder.isMoving = true;
		bubbleHolder.moveTo(target, 0.2f, Vector3.zero);
		bubbleHolderObj.GetComponent<CircleCollider2D>().enabled = false;
		bubbleHolderObj.transform.SetParent(Camera.main.transform);
		// Return the created bubble as bubbleHolder
		return bubbleHolder;
	}

	public BubbleHolder CreateBubbleAt(Position position, Transform target)
	{
		GameObject bubbleHolderObj = Instantiate(bubbleHolderPrefab, target.position, bubbleHolderPrefab.transform.rotation) as GameObject;
		bubbleHolderObj.transform.parent = target;

		// Displacement shifts a row by half a radius. With radius 0.425, GetX 2 and Displacement
		// 1, x = 0.85 + 0.2125 = 1.0625. Rows are spaced by the radius plus reduceY.
		float x = position.GetX() * BubbleHolder.BUBBLE_RADIUS + position.Displacement() * BubbleHolder.BUBBLE_RADIUS / 2f;
		float y = position.GetY() * (BubbleHolder.BUBBLE_RADIUS + reduceY);
		Vector3 newPosition = new Vector3(x, y, -0.5f);
		bubbleHolderObj.transform.localPosition = newPosition;

		BubbleHolder bubbleHolder = bubbleHolderObj.GetComponent<BubbleHolder>();

		CreateBubble(bubbleHolderObj, position);

		// The code is used here as an exact CodeDict key, without the trimming GetSprite applies.
		bubbleHolder.ID = CodeDict[position.GetCode()];
		bubbleHolder.Position = position;

		return bubbleHolder;
	}

	public void CreateBubble(GameObject holder, int ID)
	{
		CreateBubble(holder, new Position(0, 0, IdDict[ID]));
	}

	/// <summary>
	/// Reuses the holder's ShowingPart and creates it from bubblePrefab only when it is missing.
	/// Whatever Bubble component it carries is replaced by the type GetBubbleType chooses. Because
	/// a fresh component is added on each call, the setup below (colour, cage state, chain and lock
	/// rotation) runs again after every swap.
	/// </summary>
	public void CreateBubble(GameObject holderObject, Position position)
	{
		BubbleHolder holder = holderObject.GetComponent<BubbleHolder>();

		if (holder.ShowingPart == null)
		{
			holder.ShowingPart = Instantiate(bubblePrefab);
		}

		string code = position.GetCode();
		Bubble bubble = holder.ShowingPart.GetComponent<Bubble>();
		if (bubble != null)
		{
			Destroy(bubble);
		}

		// The cast requires every type GetBubbleType returns to derive from Bubble.
		bubble = (Bubble)holder.ShowingPart.AddComponent(GetBubbleType(code));
		bubble.Animator.enabled = false;
		bubble.Renderer.sprite = GetSprite(code);
		bubble.transform.parent = holder.transform;
		bubble.transform.localPosition = bubblePrefab.transform.position;
		bubble.name = bubblePrefab.name;
		bubble.transform.localScale = new Vector3(1, 1, 1);

		if (bubble is Colored)
		{
			(bubble as Colored).SetColor(GetColor(code));
		}

		if (bubble is Caged)
		{
			(bubble as Caged).SetState(code);
		}

		if (bubble is Chain)
		{
			(bubble as Chain).SetSpriteRotation(position.GetAllCode());
		}
		if (bubble is Lock)
		{
			(bubble as Lock).SetSpriteRotation(position.GetAllCode());
		}
		bubble.SetRotation(position.GetRotation());
		holder.TheBubble = bubble;
	}

	private string GetCode(string ID)
	{
		int code;
		bool isCode = int.TryParse(ID, out code);
		// Numeric strings go through IdDict, e.g. "5" gives "bm"; anything else is returned
		// unchanged.
		return isCode ? IdDict[code] : ID;
	}

	private Colored.Color GetColor(string ID)
	{
		var code = GetCode(ID);
		// Only the first character decides colour, so "rk" is RED, while "ss" and "_FireGift" give
		// NONE.
		var codeColor = code.Substring(0, 1);

        switch (codeColor) {
            case "b":
                return Colored.Color.BLUE;
            case "g":
                return Colored.Color.GREEN;
            case "r":
                return Colored.Color.RED;
            case "y":
                return Colored.Color.YELLOW;
        }
		return Colored.Color.NONE;
	}

	/// <summary>
	/// Underscore codes name a type directly: "_PlazmaGift" splits into an empty part and
	/// "PlazmaGift", which Type.GetType resolves by name. Other codes go through TypeDict by their
	/// second character.
	/// </summary>
	private System.Type GetBubbleType(string ID)
	{
		string code = GetCode(ID);
		if (code.Contains("_"))
		{
			string[] parsedCode = code.Split('_');
			string typeCode = parsedCode[1];
			return System.Type.GetType(typeCode);
		}

		string firstLetter = code.Length > 1 ? code.Substring(1, 1) : string.Empty;
		return TypeDict[firstLetter];
	}
}

/*
 * Holds one shared instance per PowerType, exposes them in a fixed order through Values, and finds
 * an instance by enum or integer. Each instance builds its store identifier strings from its enum
 * member name plus fixed suffixes. A lookup that matches nothing returns null rather than
 * throwing.
 */
using System.Collections.Generic;

public class Power
{
    public static readonly Power AIM = new Power(PowerType.AIM);
    public static readonly Power SWAP = new Power(PowerType.SWAP);
    public static readonly Power BAG_STONES = new Power(PowerType.BAG_STONES);
    public static readonly Power RAINBOW = new Power(PowerType.RAINBOW);
    public static readonly Power HAMMER = new Power(PowerType.HAMMER);
    public static readonly Power BLUE_GOD = new Power(PowerType.BLUE_GOD);
    public static readonly Power GREEN_GOD = new Power(PowerType.GREEN_GOD);
    public static readonly Power RED_GOD = new Power(PowerType.RED_GOD);
    public static readonly Power YELLOW_GOD = new Power(PowerType.YELLOW_GOD);

    public static IEnumerable<Power> Values
    {
        get
        {
            yield return AIM;
            yield return SWAP;
            yield return BAG_STONES;
            yield return RAINBOW;
            yield return HAMMER;
            yield return BLUE_GOD;
            yield return GREEN_GOD;
            yield return RED_GOD;
            yield return YELLOW_GOD;
        }
    }
    
    /// <summary>
    /// Casts the integer without checking it, so a number with no matching PowerType member falls
    /// through to a null result.
    /// </summary>
    public static Power Get(int type)
    {
        return Get((PowerType) type);
    }

    /// <summary>
    /// Scans Values in declaration order and returns the first instance whose Type matches.
    /// </summary>
    public static Power Get(PowerType type)
    {
        foreach (var power in Values)
        {
            if (power.Type == type) return power;
        }

        return null;
    }
    

    public string code;

    public Power(PowerType type)
    {
        Type = type;
    }

    public PowerType Type { get; set; }


    /// <summary>
    /// Type HAMMER gives "HAMMER_good". For a value with no named member, Enum.GetName returns null
    /// and the result is just "_good".
    /// </summary>
    public string StoreId()
    {
        return System.Enum.GetName(Type.GetType(), Type) + "_good";
    }

    /// <summary>
    /// Type HAMMER gives "HAMMER_good_game". Level and discount ids follow the same pattern.
    /// </summary>
    public string StoreGameId()
    {
        return StoreId() + "_game";
    }

    public string StoreLevelId()
    {
        return StoreId() + "_level";
    }
    
    public string StoreDiscountId()
    {
        return StoreId() + "_discount";
    }
}

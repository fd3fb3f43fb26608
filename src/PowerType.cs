/// <summary>
/// In Power.Values order: the ints index the power-up dialog arrays and match PowerUpButton.type.
/// </summary>
public enum PowerType
{
    AIM,
    SWAP,
    BAG_STONES,
    RAINBOW,
    HAMMER,
    BLUE_GOD,
    GREEN_GOD,
    RED_GOD,
    YELLOW_GOD
}

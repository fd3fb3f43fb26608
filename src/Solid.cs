/// <summary>
/// Colourless and inert: it goes only by falling or by powers.
/// </summary>
public class Solid : Bubble
{
}

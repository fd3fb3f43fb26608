// Colourless and inert: it goes only by falling or by powers.
public class Solid : Bubble
{
}

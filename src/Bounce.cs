/// <summary>
/// Shots bounce off it instead of sticking (BubbleBoard.AddFlyingBubble); the aim line skips it.
/// </summary>
public class Bounce : Bubble
{
}

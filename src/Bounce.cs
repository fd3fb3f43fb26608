// Shots bounce off it instead of sticking (BubbleBoard.AddFlyingBubble); the aim line skips it.
public class Bounce : Bubble
{
}

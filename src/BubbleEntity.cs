/// <summary>
/// One cell of a level file: X is the 1-based column, Y the row from the top (0), Type the code.
/// </summary>
public class BubbleEntity
{
    public int X;
    public int Y;
    public string Type;

    public BubbleEntity(int x, int y, string type)
    {
        X = x;
        Y = y;
        Type = type;
    }
}

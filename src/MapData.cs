/*
 * Builds a level's bubble layout from LevelEntity: each non-'X' bubble becomes a Position with a
 * zero-based column and a negated row, and the deepest row sets MapSizeY and whether rows start on
 * the left. LEVEL_LENGTH is the column count that Position uses to drop neighbours outside the
 * board.
 */
using System.Collections.Generic;
using System;

public class MapData  {

    public static readonly int LEVEL_LENGTH = 12;

    public bool isStartWithLeft;
    public int TargetNo1;
    public int TargetNo2;
    public int TargetNo3;
    public int BubbleNumber;
    public int MapSizeY;
    public List<Position> BubbleData;

    /// <summary>
    /// MapSizeY becomes the new level's lowest row.
    /// </summary>
    public void LoadData(int level)
    {
        isStartWithLeft = false;
        MapSizeY = 0;
        LevelEntity levelEntity = LevelEntity.LoadLevel(level);
        BubbleData = new List<Position>();
        foreach (BubbleEntity bubbleEntity in levelEntity.Bubbles)
        {
            if (bubbleEntity.Type.Equals("X"))
            {
                continue;
            }

            if (MapSizeY < bubbleEntity.Y)
            {
                MapSizeY = bubbleEntity.Y;
            }
            // X is shifted to start at 0 and Y is negated so rows go downward: X 1, Y 3 becomes
            // (0, -3).
            BubbleData.Add(new Position(bubbleEntity.X - 1, -bubbleEntity.Y, bubbleEntity.Type));
        }
        // An odd deepest row sets isStartWithLeft: a MapSizeY of 3 gives true and 4 gives false.
        isStartWithLeft = MapSizeY % 2 == 0 ? false : true;
    }

    public void LoadEndlessMapData()
    {
        // Resets only the two layout fields; BubbleData keeps whatever it held.
        isStartWithLeft = false;
        MapSizeY = 0;
    }
}

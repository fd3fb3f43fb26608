/*
 * Cell on a hex grid with offset rows: even and odd rows place their upper and lower neighbours
 * one column apart, as Displacement gives. A cell may carry a code from the level data, from which
 * a two-character code and a rotation are read. Neighbour methods return new Positions without a
 * code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Position
{
    private int posX;
    private int posY;
    private string code;
    private Bubble.Rotation rotation;

    public Position(int x, int y)
    {
        posX = x;
        posY = y;
    }

    public Position(int x, int y, string code)
    {
        posX = x;
        posY = y;
        this.code = code;
        SetRotation(code);
    }

    public int GetX()
    {
        return posX;
    }

    public int GetY()
    {
        return posY;
    }

    public string GetCode()
    {
        // A code without '_' that is longer than two characters keeps only its first two, so 'abl'
        // gives 'ab'. The code is null on Positions from the two-argument constructor, where this
        // call throws.
        if (code.Length > 2 && !code.Contains("_"))
        {
            return code.Substring(0, 2);
        }
        return code;
    }

    public string GetAllCode()
    {
        return code;
    }

    public Position Left()
    {
        return new Position(posX - 1, posY);
    }

    public Position Right()
    {
        return new Position(posX + 1, posY);
    }

    /// <summary>
    /// With displacement d, top left is (x - 1 + d, y + 1): from (3, -2) it is (2, -1), and from
    /// (3, -1) it is (3, 0).
    /// </summary>
    public Position TopLeft()
    {
        return new Position((posX - (1 - Displacement())), posY + 1);
    }

    /// <summary>
    /// Top right is (x + d, y + 1): from (3, -2) it is (3, -1), and from (3, -1) it is (4, 0).
    /// </summary>
    public Position TopRight()
    {
        return new Position((posX + Displacement()), posY + 1);
    }

    public Position BottomLeft()
    {
        return new Position(posX - (1 - Displacement()), posY - 1);
    }

    public Position BottomRight()
    {
        return new Position((posX + Displacement()), posY - 1);
    }

    public List<Position> AllAround()
    {
        List<Position> list = new List<Position>();
        list.Add(Left());
        list.Add(Right());
        list.Add(TopLeft());
        list.Add(TopRight());
        list.Add(BottomLeft());
        list.Add(BottomRight());

        // Drops neighbours outside columns 0 to 11; rows are not bounded here.
        list.RemoveAll(p => (p.GetX() < 0 || p.GetX() > MapData.LEVEL_LENGTH - 1));
        return list;
    }

    public List<Position> GetAllAroundWithoutTops()
    {
        List<Position> list = new List<Position>();
        list.Add(Left());
        list.Add(Right());
        list.Add(BottomLeft());
        list.Add(BottomRight());
        // Columns are not filtered here, unlike AllAround.
        return list;
    }

    /// <summary>
    /// These are overloads, not overrides of object.Equals, so List.Contains and dictionaries still
    /// compare Positions by reference; the code is ignored.
    /// </summary>
    public bool Equals(int x, int y)
    {
        return (posX == x && posY == y);
    }

    public bool Equals(Position position)
    {
        return (posX == position.GetX() && posY == position.GetY());
    }

    public bool HasDisplacement()
    {
        return CheckLeftDisplacement(posY);
    }

    public int Displacement()
    {
        return HasDisplacement() ? 0 : 1;
    }

    private bool CheckLeftDisplacement(int y)
    {
        // In C#, -1 % 2 is -1, so negative odd rows also count as odd and get displacement 1.
        return (y % 2 == 0);
    }

    public Bubble.Rotation GetRotation()
    {
        return rotation;
    }

    private void SetRotation(string code)
    {
        // A third character sets the rotation: 'l' gives LEFT, 'r' gives RIGHT and anything else
        // gives NONE. Codes containing '_' or shorter than three characters get NONE.
        if (code.Contains("_") || code.Length < 3)
        {
            rotation = Bubble.Rotation.NONE;
        }
        else
        {
            string rotationTag = code.Substring(2, 1);

            switch (rotationTag)
            {
                case "l":
                    rotation = Bubble.Rotation.LEFT;
                    break;
                case "r":
                    rotation = Bubble.Rotation.RIGHT;
                    break;
                default:
                    rotation = Bubble.Rotation.NONE;
                    break;
            }
        }
    }
}

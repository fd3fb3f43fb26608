/*
 * Serializable record for one gate, stored in PlayerPrefs as part of GatePrefs' list;
 * BinaryFormatter writes its private fields.
 */
using System;

[Serializable]
public class GateData
{
    private int state;
    private int number;
    private int stars;
    /// <summary>
    /// Last level number of the gate, filled from GatesScript.lastLevelNumber.
    /// </summary>
    private int levels;

    public GateData()
    {
    }

    public GateData(int number, int stars, int levels)
    {
        this.number = number;
        this.stars = stars;
        this.levels = levels;
    }

    public int State
    {
        get { return state; }
        set { state = value; }
    }

    public int Number
    {
        get { return number; }
        set { number = value; }
    }

    public int Stars
    {
        get { return stars; }
        set { stars = value; }
    }

    public int Levels
    {
        get { return levels; }
        set { levels = value; }
    }       
}

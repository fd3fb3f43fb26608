/*
 * Serializable record of one level's number, completion flag, stars and score, kept in the list
 * LevelPrefs stores under 'LevelData'; BinaryFormatter writes its private fields.
 */
using System;

[Serializable]
public class LevelData
{
    private int number;
    private bool completed;
    private int stars;
    private int score;

    public LevelData(int number, bool completed, int stars, int score)
    {
        this.number = number;
        this.completed = completed;
        this.stars = stars;
        this.score = score;
    }

    public int Number
    {
        get { return number; }
        set { number = value; }
    }
    public bool Completed
    {
        get { return completed; }
        set { completed = value; }
    }

    public int Stars
    {
        get { return stars; }
        set { stars = value; }
    }

    public int Score
    {
        get { return score; }
        set { score = value; }
    }
}

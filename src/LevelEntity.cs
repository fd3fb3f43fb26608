/*
 * Loads levels by number and caches each parsed result in a static dictionary until
 * ClearLevelEntity empties it. A downloaded file in the temporary cache is decrypted and
 * preferred; otherwise the text asset shipped in Resources is used. Parse reads the header numbers
 * and then turns every further non-empty line into positioned BubbleEntity codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A level file: first line "shots star1 star2 star3 difficulty", then one row of codes per line.
/// </summary>
public class LevelEntity
{
    /// <summary>
    /// Repeated loads return the same instance, so any change to its Bubbles list lasts across
    /// scenes until the cache is cleared.
    /// </summary>
    private static Dictionary<int, LevelEntity> levels = new Dictionary<int, LevelEntity>();

    public List<BubbleEntity> Bubbles = new List<BubbleEntity>();
    public int RemainingBubbles;
    public int[] StarTargets;
    public int DificultLevel;

    public static LevelEntity LoadLevel(int level)
    {
        LevelEntity entity;
        if (levels.TryGetValue(level, out entity))
        {
            return entity;
        }
        // A downloaded level (stored encrypted) wins over the built-in one.
        string path = Application.temporaryCachePath + "/MapData/L" + level + ".txt";
        string text;
        if (File.Exists(path))
        {
            text = PlatformManager.Decrypt(File.ReadAllText(path));
        }
        else
        {
            text = Resources.Load<TextAsset>("MapData/L" + level).text;
        }
        entity = Parse(text);
        levels[level] = entity;
        return entity;
    }

    public static void ClearLevelEntity()
    {
        levels.Clear();
    }

    private static LevelEntity Parse(string text)
    {
        LevelEntity entity = new LevelEntity();
        // Both CR and LF split lines and blank lines are dropped, so y counts only the non-empty
        // rows.
        string[] lines = text.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        string[] head = lines[0].Split(new char[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        entity.RemainingBubbles = int.Parse(head[0]);
        entity.StarTargets = new int[] { int.Parse(head[1]), int.Parse(head[2]), int.Parse(head[3]) };
        entity.DificultLevel = int.Parse(head[4]);
        for (int y = 1; y < lines.Length; y++)
        {
            string[] codes = lines[y].Split(new char[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Codes past MapData.LEVEL_LENGTH in a row are ignored.
            for (int x = 0; x < Mathf.Min(codes.Length, MapData.LEVEL_LENGTH); x++)
            {
                // Columns start at 1 and rows at 0; the third code on the file's second line
                // becomes (3, 0).
                entity.Bubbles.Add(new BubbleEntity(x + 1, y - 1, codes[x]));
            }
        }
        return entity;
    }
}

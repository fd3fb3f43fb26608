/*
 * Rewrites level map text files in place, turning numeric cell codes into short style tokens. For
 * each of the 120 numbered files it collapses whitespace on every line, maps the first twelve
 * tokens through a lookup table, rejoins them with tabs and overwrites the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ConvertLevels : MonoBehaviour
{
    public static void ConvertFiles()
    {
        var cellStyles = new Dictionary<int, string>()
        {
            {0, "X"},

            {1, "b"},
            {2, "g"},
            {3, "y"},
            {4, "r"},

            {5, "bm"},
            {6, "gm"},
            {7, "ym"},
            {8, "rm"},

            {9, "bg"},
            {10, "gg"},
            {11, "yg"},
            {12, "rg"},

            {13, "ss"},
            {14, "sb"},
            {15, "st"},
            {16, "sc"},
            {17, "sr"}
        };

        string folder = Application.dataPath + "/Game/Resources/MapData/";

        for (int index = 1; index <= 120; index++)
        {
            string fileName = "config_level_data_" + index + ".txt";
            var lines = File.ReadAllLines(folder + fileName);
            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i];
                // Repeating the replace until no double space remains collapses runs of any
                // length, so four spaces become one and don't leave empty tokens.
                while (line.Contains("  "))
                    line = line.Replace("  ", " ");
                var tokens = line.Split(new char[] { '\t', ' ' });
                // Only twelve tokens are kept; extra ones are dropped, and a line with fewer
                // throws when indexed.
                var modifiedTokens = new string[12];
                for (int j = 0; j < modifiedTokens.Length; j++)
                {
                    int index_cell;
                    // Non-numeric tokens pass through unchanged, so a file that was already
                    // converted keeps its letters.
                    if (!int.TryParse(tokens[j], out index_cell))
                    {
                        modifiedTokens[j] = tokens[j];
                        continue;
                    }
                    string styleName = null;
                    if (!cellStyles.TryGetValue(index_cell, out styleName))
                    {
                        // An unknown code such as 25 gets a random key from 1 to 3, because the
                        // integer Range excludes its maximum, giving "b", "g" or "y".
                        styleName = cellStyles[UnityEngine.Random.Range(1, 4)];
                    }
                    modifiedTokens[j] = styleName;
                }

                lines[i] = String.Join("\t", modifiedTokens);
            }
            File.WriteAllLines(folder + fileName, lines);
        }
    }
}

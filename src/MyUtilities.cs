/*
 * Reads text resources into grids with one row per non-empty line, splitting each line on tabs and
 * spaces after collapsing runs of spaces. ParseFile turns cells into integers, ParseLevelFile
 * keeps them as strings up to MapData.LEVEL_LENGTH columns, and GetLevelPowerUps splits each line
 * into its first value and the rest. isErrorImage separately tests a texture against a fixed set
 * of property values.
 */
using UnityEngine;
using System;

public class MyUtilities  {

	
	/// <summary>
	/// Parses the file.
	/// </summary>
	/// <returns>The parsed numbers, -1 where a value is not a number.</returns>
	/// <param name="filename">Filename.</param>
	/// <param name="arrayLength">Array length.</param>
	public static int[,] ParseFile(string filename, int arrayLength)
	{
		TextAsset mytxtData=(TextAsset)Resources.Load(filename,typeof(TextAsset));
		var  textString = mytxtData.ToString();
		
		//split the input into lines
		string[] lines = textString.Split(new char[] { '\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
		// Rows are sized by line count; cells past a short line's last value stay 0, and values
		// beyond arrayLength are dropped.
		int[,] result = new int[lines.Length, arrayLength];
		for (int i = 0; i < lines.Length; i++) {
			string line = lines[i];
			// Only spaces are collapsed, so a tab beside a space still yields an empty cell.
			while (line.Contains("  ")) {
				line = line.Replace("  ", " ");
			}
			string[] vals = line.Split('\t', ' ');
			// With arrayLength 4, the line "3  x 5" becomes 3, -1, 5, 0.
			for (int j = 0; j < Mathf.Min(vals.Length, arrayLength); j++) {
				int n;
				if (Int32.TryParse(vals[j], out n)) {
					result[i,j] = n;                    
				} else {
					result[i,j] = -1;
				}
			}
		}
		return result;
	}


    
    public static string[,] ParseLevelFile(string filename) {
	TextAsset mytxtData=(TextAsset)Resources.Load(filename,typeof(TextAsset));
	var  textString = mytxtData.ToString();
	
	//split the input into lines
	string[] lines = textString.Split(new char[] { '\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
	// Cells past a short line's last value stay null.
	string[,] result = new string[lines.Length, MapData.LEVEL_LENGTH];
	for (int i = 0; i < lines.Length; i++) {
	    string line = lines[i];
	    while (line.Contains("  ")) {
		line = line.Replace("  ", " ");
	    }
	    string[] vals = line.Split('\t', ' ');
	    for (int j = 0; j < Mathf.Min(vals.Length, MapData.LEVEL_LENGTH); j++) {
		result[i,j] = vals[j];
	    }
	}
	return result;
    }

    /// <summary>
    /// True only when every listed property matches at once; a null texture gives false.
    /// </summary>
    public static bool isErrorImage(Texture tex) {
	return tex != null && tex.name == string.Empty && tex.height == 8 && tex.width == 8 && tex.filterMode == FilterMode.Bilinear && tex.anisoLevel == 1 && tex.wrapMode == TextureWrapMode.Repeat && tex.mipMapBias == 0;
    }

    public static string[,] GetLevelPowerUps(string filename) {
	TextAsset mytxtData=(TextAsset)Resources.Load(filename,typeof(TextAsset));
	var  textString = mytxtData.ToString();
	
	
	//split the input into lines
	string[] lines = textString.Split(new char[] { '\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
	string[,] result = new string[lines.Length, 2];
	for (int i = 0; i < lines.Length; i++) {
	    string line = lines[i];
	    while (line.Contains("  ")) {
		line = line.Replace("  ", " ");
	    }
	    string[] vals = line.Split('\t', ' ');
	    
	    result[i,0] = vals[0];
	    // Join renders the null slot as empty, so "7 12 3" stores "7" and ",12,3".
	    vals[0] = null;
	    
	    result[i,1] =string.Join(",",vals);
	}
	return result;
    }
    
    




}

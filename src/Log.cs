/*
 * Writes messages to Unity's console only in development builds.
 */
using UnityEngine;

public class Log
{
	public static void d (string text)
	{
		if (Debug.isDebugBuild) {
			Debug.Log (text);
		}
	}
	public static void e (string text)
	{
		if (Debug.isDebugBuild) {
			Debug.LogError (text);
		}
	}
}

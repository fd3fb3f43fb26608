/*
 * Sends numeric action codes to the current Android activity's postBackAction method through the
 * Unity player bridge, disposing the Java reference after each call.
 */
using UnityEngine;

public class GrapPoints
{
	public static void CompleteLevel ()
	{		
		using (AndroidJavaObject activity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity")) {
			activity.Call ("postBackAction", "1070");
		}
	}
	
	public static void FBShare ()
	{		
		using (AndroidJavaObject activity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity")) {
			activity.Call ("postBackAction", "1080");
		}
	}
	
}

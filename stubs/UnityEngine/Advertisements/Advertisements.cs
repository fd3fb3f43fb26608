// Stand-in for Unity Ads (UnityEngine.Advertisements): always ready, every ad counts as watched.
using System;
namespace UnityEngine.Advertisements;

public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

public class ShowOptions
{
    public Action<ShowResult> resultCallback { get; set; }
}

public static class Advertisement
{
    public static bool IsReady(string placementId) => true;
    public static void Show(string placementId = null, ShowOptions options = null)
    {
        options?.resultCallback?.Invoke(ShowResult.Finished);
    }
}

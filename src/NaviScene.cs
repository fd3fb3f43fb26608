/*
 * Navigation entry for a scene by name. Go loads it asynchronously, and Reload clears the
 * navigation stack and loads it synchronously. Both raise a per-session play counter.
 */
using System;
using UnityEngine;
using UniRx;

public class NaviScene : Naviable
{
    private String sceneName;
    public bool IsReloaded = false;

    public NaviScene(String name)
    {
        sceneName = name;
    }
    public void Go()
    {
        IsReloaded = false;
        Application.LoadLevelAsync(sceneName);
        PlayaysSessionCounter();
        
    }

    public virtual bool Back()
    {
        return true;
    }

    public void Reload()
    {
        IsReloaded = true;
        Navigate.ClearStack();
        PlayaysSessionCounter();
        Application.LoadLevel(sceneName);
    }

    /// <summary>
    /// Counts only the scene named GameScene. The log shows the value before the increment.
    /// </summary>
    public void PlayaysSessionCounter()
    {
        
        if (sceneName == "GameScene")
        {
            Debug.Log("played Per Session" + PromptDialogManager.playedPerSession);
            PromptDialogManager.playedPerSession++;
        }
    }
}

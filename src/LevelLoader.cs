/*
 * Lazily created loader that survives scene changes and loads a scene asynchronously after a
 * one-second wait. It is looked up by a fixed object name, so repeated Instance calls share one
 * loader.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelLoader : MonoBehaviour
{

    public static LevelLoader Instance()
    {
        GameObject loaderObject = GameObject.Find("_levelLoader");
        if (loaderObject == null)
        {
            loaderObject = new GameObject();
            loaderObject.name = "_levelLoader";
            loaderObject.AddComponent<LevelLoader>();
        }
        return loaderObject.GetComponent<LevelLoader>();
    }


    private void Awake()
    {
        // Keeps the loader alive across scene loads, so the coroutine that starts a load is not
        // stopped by that load.
        DontDestroyOnLoad(gameObject);
    }

    public void LoadLevel(string levelName)
    {
        StartCoroutine(LoadLevelAsync(levelName));
    }

    IEnumerator LoadLevelAsync(string levelName)
    {
        yield return new WaitForSeconds(1);
        yield return Application.LoadLevelAsync(levelName);
    }
}

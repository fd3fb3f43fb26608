using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelLoader : MonoBehaviour
{

    /// <summary>
    /// Reuses the object named "_levelLoader" if one exists, else builds it, so every caller shares
    /// one loader.
    /// </summary>
    public static LevelLoader Instance()
    {
        GameObject _levelLoaderPrefab = GameObject.Find("_levelLoader");
        if (_levelLoaderPrefab == null)
        {
            _levelLoaderPrefab = new GameObject();
            _levelLoaderPrefab.name = "_levelLoader";
            _levelLoaderPrefab.AddComponent<LevelLoader>();
        }
        return _levelLoaderPrefab.GetComponent<LevelLoader>();
    }


    private void Awake()
    {
        // Keeps the loader alive across scene loads so its coroutine is not cut off by the load it
        // starts.
        DontDestroyOnLoad(gameObject);
    }

    public void LoadLevel(string levelName)
    {
        StartCoroutine(LoadLevelAsync(levelName));
    }

    IEnumerator LoadLevelAsync(string levelName)
    {
        // Loading always starts one second after the request.
        yield return new WaitForSeconds(1);
        AsyncOperation async = Application.LoadLevelAsync(levelName);

        yield return async;
    }
}

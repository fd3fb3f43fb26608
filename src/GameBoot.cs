using UnityEngine;

/// <summary>
/// Boot scene, loaded once per launch: after the managers have woken, asks the levels server for
/// updates and opens the first screen.
/// </summary>
public class GameBoot : MonoBehaviour
{
    void Start()
    {
        PlatformManager.Instance.LoadLevelInfoFromServer();
        // NotificationManager woke in Awake, so StartScreen can already answer.
        Navigate.Initialize();
    }
}

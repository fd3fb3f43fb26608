/*
 * Starts the shared manager's menu music when this object wakes.
 */
using UnityEngine;

public class MainMenuMusicStarter : MonoBehaviour {


    void Awake()
    {
        AudioHelper.PlayMusic(BaseManager.GetInstance().menuMusic);
    }

}

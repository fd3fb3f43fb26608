using UnityEngine;

/// <summary>
/// The game scene's pause: the back key during play stops the round and shows the pause dialog.
/// </summary>
public class GameSceneController : MonoBehaviour
{
    public GameplayController gameplayController;
    public TPDialog pauseDialog;

    public void PauseGame()
    {
        gameplayController.gamePaused = true;
        pauseDialog.ShowDialog();
    }

    /// <summary>
    /// Pause dialog button: give up the level and go back to the map.
    /// </summary>
    public void ExitLevel()
    {
        AnalyticsManager.Instance.LogLevelFail(GlobalData.GetCurrentLevel());
        Navigate.Back(Navigate.LevelScreen);
    }
}

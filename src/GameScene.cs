/*
 * Gameplay scene entry whose Back handling pauses a running game instead of leaving the scene.
 */
using UnityEngine;
using DG.Tweening;

public class GameScene : NaviScene
{
    public GameScene() : base("GameScene")
    {
        
    }

    private GameSceneController Controller
    {
        get
        {
            return Object.FindObjectOfType<GameSceneController>();
        }
    }

    private GameplayController GameController
    {
        get
        {
            return Object.FindObjectOfType<GameplayController>();
        }
    }

    /// <summary>
    /// Returns false in every case, so Back never reports leaving. It only pauses when a game has
    /// started and not yet ended.
    /// </summary>
    public override bool Back()
    {
        GameplayController gc = GameController;
        if (gc == null)
        {
            return false;
        }
        if (gc.gameStarted && !gc.gameEnded)
        {
            Controller.PauseGame();
        }
        return false;
    }
}

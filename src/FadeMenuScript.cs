using UnityEngine;

/// <summary>
/// The dialog every scene uses: shown and hidden through the navigation stack.
/// </summary>
public class FadeMenuScript : TPDialog
{
    protected virtual void Awake()
    {
    }

    public override void Activate()
    {
        gameObject.SetActive(true);
    }

    public override void Disable()
    {
        gameObject.SetActive(false);
        TryToUnpauseGame();
    }

    /// <summary>
    /// Close button.
    /// </summary>
    public void _CloseDialog()
    {
        CloseDialog();
    }

    public void TryToUnpauseGame()
    {
        GameplayController gameplay = FindObjectOfType<GameplayController>();
        if (gameplay != null)
        {
            gameplay.gamePaused = false;
        }
    }
}
